using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ADLockouts
{
    /// <summary>
    /// Holds one account name split into a lower-cased user part and an upper-cased domain part,
    /// plus its password and, when resolved, its SID string. The name parts have private setters
    /// and are fixed once the constructor has run.
    /// </summary>
    public class BasicCredential
    {
        // http://www.pinvoke.net/default.aspx/advapi32/LookupAccountName.html

        [DllImportAttribute("advapi32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool LookupAccountName([In, MarshalAs(UnmanagedType.LPTStr)] string systemName, [In, MarshalAs(UnmanagedType.LPTStr)] string accountName, IntPtr sid, ref int cbSid, StringBuilder referencedDomainName, ref int cbReferencedDomainName, out int use);

        // http://www.pinvoke.net/default.aspx/advapi32/ConvertSidToStringSid.html

        /// <summary>
        /// Converts a binary security ID (SID) to a string format SID.
        /// </summary>
        /// <param name="sid">
        /// Pointer to the SID structure to convert.
        /// </param>
        /// <param name="strSid">
        /// String format for the SID.
        /// </param>
        /// <returns></returns>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern Boolean ConvertSidToStringSid(
                IntPtr sid,
                [In, Out, MarshalAs(UnmanagedType.LPTStr)]
                ref String pStringSid);

        #region Basic Data
        public String UserName { get; private set; }

        public String DomainPart { get; private set; }
        public String UserNamePart { get; private set; }

        /// <summary>
        /// [DOMAIN\]UserName
        /// </summary>
        public String NTUserName
        {
            get
            {
                // After construction the domain part is blank only when the name given was blank
                // or the environment domain is empty. In that case the bare user part comes back,
                // e.g. "bob" rather than "\bob".
                if (!String.IsNullOrWhiteSpace(DomainPart))
                    return DomainPart + "\\" + UserNamePart;
                else
                    return UserNamePart;
            }
        }

        public String Password { get; set; }
        public String SecurePassword
        {
            get
            {
                // The key is the lower-cased NTUserName, so a stored value only decrypts under the
                // same domain and user. The setter decrypts with the current name parts, which the
                // constructor has already set.
                return EncryptionHelper.Encrypt(Password, NTUserName.ToLower());
            }
            set
            {
                Password = EncryptionHelper.Decrypt(value, NTUserName.ToLower());
            }
        }

        //just a flag whether we have tryed to logon or not
        public Boolean hasBeenValidated { get; private set; }

        //if the credentials are valid
        public Boolean isValid { get; private set; }

        public Boolean IsLocalAccount
        {
            get
            {
                // The comparison ignores case. The constructor has already turned "." into the
                // machine name, so ".\bob" counts as local, and so does a blank domain.
                return String.IsNullOrWhiteSpace(DomainPart) || (String.Compare(DomainPart, Environment.MachineName, true) == 0);
            }
        }

        /// <summary>
        /// safety getter that is always valid, returns !IsLocalAccount
        /// </summary>
        public Boolean IsDomainAccount
        {
            get
            {
                return !IsLocalAccount;
            }
        }

        public String SIDstr { get; private set; }

        #endregion

        public BasicCredential(String UserName, String Password = "", Boolean ResolveSid = true)
        {
            // Throws on a null name. Lower-casing here also lower-cases the domain, which is
            // upper-cased again below.
            this.UserName = UserName.ToLower().Trim();

            this.UserNamePart = this.UserName;
            this.DomainPart = String.Empty;

            //split up the username into domain and username part
            if (!String.IsNullOrWhiteSpace(this.UserName))
            {
                Int32 PosOfBck = this.UserName.IndexOf('\\');

                // Only a backslash after position 0 splits the name. "\bob" keeps the backslash in
                // UserNamePart and gets the machine's domain below.
                if (PosOfBck > 0)
                {
                    this.DomainPart = this.UserName.Substring(0, PosOfBck).ToUpper();

                    // A trailing backslash, as in "corp\", leaves an empty user part. That
                    // credential is then marked valid and validated below.
                    if (PosOfBck + 1 < this.UserName.Length)
                    {
                        this.UserNamePart = this.UserName.Substring(PosOfBck + 1, this.UserName.Length - PosOfBck - 1);
                    }
                    else
                    {
                        UserNamePart = String.Empty;
                    }
                }

                if (this.DomainPart == ".")
                    this.DomainPart = Environment.MachineName.ToUpper();

                //if user has not specified domain and it is not local user, use the machine's domain
                if (String.IsNullOrWhiteSpace(DomainPart))
                    DomainPart = Environment.UserDomainName.ToUpper();
            }

            // Runs before Password is set, since the lookup needs only the name. A failed lookup
            // leaves an empty SIDstr and does not throw.
            if (ResolveSid)
                SIDstr = ToSidString();

            this.Password = Password;

            //if no user name is set the proper way is to issue a warning and leave it as empty and valid
            if (String.IsNullOrWhiteSpace(UserNamePart))
            {
                isValid = true;
                hasBeenValidated = true;
            }
        }

        public Boolean Validate()
        {
            //if no user name is set the proper way is to issue a warning and leave it as empty and valid
            if (String.IsNullOrWhiteSpace(UserNamePart))
            {
                isValid = true;
                return true;
            }

            // Local accounts are checked against the machine context. Domain accounts go to
            // DomainHelper with the domain and user parts separated.
            System.DirectoryServices.AccountManagement.ContextType ContextType = System.DirectoryServices.AccountManagement.ContextType.Domain;

            if (IsLocalAccount)
                ContextType = System.DirectoryServices.AccountManagement.ContextType.Machine;

            //use the Account Management to test the credentials
            try
            {
                using (System.DirectoryServices.AccountManagement.PrincipalContext Context = new System.DirectoryServices.AccountManagement.PrincipalContext(ContextType))
                {
                    try
                    {
                        if (Context.ContextType == System.DirectoryServices.AccountManagement.ContextType.Machine)
                        {
                            isValid = Context.ValidateCredentials(NTUserName, Password, System.DirectoryServices.AccountManagement.ContextOptions.SimpleBind);
                        }
                        else
                            isValid = DomainHelper.AuthenticateUser(UserNamePart, Password, DomainPart);

                        // Set only when a check ran without throwing. A throw inside clears it
                        // again, and a failure creating the context leaves it unchanged.
                        hasBeenValidated = true;
                    }
                    catch
                    {
                        isValid = false;
                        hasBeenValidated = false;
                    }
                }
            }
            catch
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Never throws; any lookup failure gives String.Empty. MachineQuery compares this value
        /// with the SID strings of registry profiles.
        /// </summary>
        public String ToSidString()
        {
            try
            {
                return ConvertNTUserNameToSid(NTUserName);
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Converts given Windows Account name to SID string
        /// </summary>
        /// <param name="name">Windows Account name</param>
        /// <returns>SID string</returns>
        public static string ConvertNTUserNameToSid(string name)
        {
            IntPtr sid = IntPtr.Zero;
            int sidLength = 0;
            // Size of the domain, in characters
            int domainLength = 0;
            int error;

            // Snippet copied from http://pinvoke.net/default.aspx/advapi32/LookupAccountName.html

            Int32 use;
            var domain = new StringBuilder();
            // A null system name looks the account up on the machine running this code. The first
            // call passes no buffers and zero sizes only to learn the sizes needed, so failing
            // with 122 is the expected outcome.
            LookupAccountName(null, name, sid, ref sidLength, domain, ref domainLength, out use);
            //Check if the allocation failed
            error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
            if (error != 122) //  Error: ERROR_INSUFFICIENT_BUFFER
            {
                throw new Exception(new System.ComponentModel.Win32Exception(error).Message);
            }

            // domainLength is in characters and sidLength in bytes, both filled in by the first
            // call.
            domain = new StringBuilder(domainLength);
            sid = System.Runtime.InteropServices.Marshal.AllocHGlobal(sidLength);

            if (!LookupAccountName(null, name, sid, ref sidLength, domain, ref domainLength, out use))
            {
                //Check if the allocation failed
                error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                // The unmanaged SID buffer is freed before each throw and after conversion, so
                // every path releases it.
                System.Runtime.InteropServices.Marshal.FreeHGlobal(sid);
                throw new Exception(new System.ComponentModel.Win32Exception(error).Message);
            }
            string sidStr = "";
            if (!ConvertSidToStringSid(sid, ref sidStr))
            {
                //Check if the allocation failed
                error = System.Runtime.InteropServices.Marshal.GetLastWin32Error();
                System.Runtime.InteropServices.Marshal.FreeHGlobal(sid);
                throw new Exception(new System.ComponentModel.Win32Exception(error).Message);
            }

            System.Runtime.InteropServices.Marshal.FreeHGlobal(sid);

            return sidStr;
        }
    }
}
