using System;
using System.Globalization;
using System.Threading;

namespace Microsoft.Win32.TaskScheduler
{
	/// <summary>
	/// Old style Disposable stack for switching UI culture.
	/// </summary>
	/// <example>The following example demonstrates the use of CultureSwitcher to temporarily change the culture.
	/// <code>
	/// TaskDefinition td = ts.RootFolder.Tasks[0].Definition;
	/// Console.WriteLine("Current culture...");
	/// td.XmlText.Dump();
	/// using (new CultureSwitcher("str-Latn-FP"))
	/// {
	///     td = ts.RootFolder.Tasks[0].Definition;
	///     Console.WriteLine("POSIX culture...");
	///     td.XmlText.Dump();
	/// }
	/// Console.WriteLine("Current culture...");
	/// ts.RootFolder.Tasks[0].Xml.Dump();
	/// 
	/// output:
	/// Current culture...
	/// &lt;?xml version="1.0" encoding="UTF-8"?&gt;
	/// &lt;Task version="1.2" xmlns="http://schemas.microsoft.com/windows/2004/02/mit/task"&gt;
	///   &lt;Triggers /&gt;
	///   &lt;Actions Context="Author"&gt;
	///     &lt;Exec&gt;
	///       &lt;Command&gt;notepad&lt;/Command&gt;
	///     &lt;/Exec&gt;
	///   &lt;/Actions&gt;
	/// &lt;/Task&gt;
	/// POSIX culture...
	/// &lt;?xml version='1.0' encoding='UTF-8'?&gt;
	/// &lt;Task version='1.2' xmlns='http://schemas.microsoft.com/windows/2004/02/mit/task'&gt;
	///   &lt;Triggers /&gt;
	///   &lt;Actions Context='Author'&gt;
	///     &lt;Exec&gt;
	///       &lt;Command&gt;notepad&lt;/Command&gt;
	///     &lt;/Exec&gt;
	///   &lt;/Actions&gt;
	/// &lt;/Task&gt;
	/// Current culture...
	/// &lt;?xml version="1.0" encoding="UTF-8"?&gt;
	/// &lt;Task version="1.2" xmlns="http://schemas.microsoft.com/windows/2004/02/mit/task"&gt;
	///   &lt;Triggers /&gt;
	///   &lt;Actions Context="Author"&gt;
	///     &lt;Exec&gt;
	///       &lt;Command&gt;notepad&lt;/Command&gt;
	///     &lt;/Exec&gt;
	///   &lt;/Actions&gt;
	/// &lt;/Task&gt;
	/// </code>
	/// </example>
	internal class CultureSwitcher : IDisposable
	{
		/// <summary>
		/// The thread's original cultures are saved so Dispose can put them back exactly as they
		/// were.
		/// </summary>
		CultureInfo cur;
		CultureInfo curUI;

		/// <summary>
		/// Initializes a new instance of the <see cref="CultureSwitcher"/> class.
		/// </summary>
		/// <param name="culture">The new culture to switch to.</param>
		public CultureSwitcher(CultureInfo culture)
		{
			cur = Thread.CurrentThread.CurrentCulture;
			curUI = Thread.CurrentThread.CurrentUICulture;
			// Both the formatting and the UI culture switch together; this affects only the
			// calling thread.
			Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		public void Dispose()
		{
			// Must run on the same thread that built the switcher, or a different thread's culture
			// is overwritten. Nested switchers must be disposed in reverse order, and disposing
			// twice just writes the same values again.
			Thread.CurrentThread.CurrentCulture = cur;
			Thread.CurrentThread.CurrentUICulture = curUI;
		}
	}
}
