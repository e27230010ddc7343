/*
 * Owns a Unicode string in COM task memory and frees it with FreeCoTaskMem on release. A zero
 * pointer counts as invalid and is never freed.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Win32.TaskScheduler.V1Interop
{
	internal sealed class CoTaskMemString : SafeHandle
	{
		public CoTaskMemString()
			: base(IntPtr.Zero, true)
		{
		}

		/// <summary>
		/// Takes ownership of the given pointer, so disposing this object frees it.
		/// </summary>
		public CoTaskMemString(IntPtr handle)
			: this()
		{
			SetHandle(handle);
		}

		public CoTaskMemString(string text)
			: this()
		{
			SetHandle(Marshal.StringToCoTaskMemUni(text));
		}

		public static implicit operator string(CoTaskMemString cmem)
		{
			return cmem.ToString();
		}

		public override bool IsInvalid
		{
			get { return handle == IntPtr.Zero; }
		}

		protected override bool ReleaseHandle()
		{
			Marshal.FreeCoTaskMem(handle);
			return true;
		}

		public override string ToString()
		{
			return Marshal.PtrToStringUni(handle);
		}
	}
}
