/*
 * Grants a named Windows account right or privilege through the advapi32 LSA functions. SetRight
 * resolves the account name to a SID with LookupAccountName, opens the LSA policy with
 * LsaOpenPolicy and adds the right with LsaAddAccountRights. It then frees the unmanaged string
 * and SID buffers and closes the policy handle. NTSTATUS results are converted into Win32 error
 * codes, and SetRight returns that code together with a message naming the step that failed.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace NETCommon {
	/// <summary>
	/// Used to assign Windows privileges/rights to user accounts specified
	/// </summary>
	public class LSAUtility {
		[DllImportAttribute("advapi32.dll", EntryPoint="LsaOpenPolicy")]
		private static extern int LsaOpenPolicy(ref LSA_UNICODE_STRING SystemName, ref LSA_OBJECT_ATTRIBUTES ObjectAttributes,
			int DesiredAccess, out System.IntPtr PolicyHandle);

		[DllImportAttribute("advapi32.dll", EntryPoint = "LookupAccountName", CharSet=CharSet.Auto, SetLastError=true)]
		static extern bool LookupAccountName(
			string lpSystemName,
			string lpAccountName,
			IntPtr psid,
			ref int cbsid,
			System.Text.StringBuilder domainName,
			ref int cbdomainLength,
			ref int use
			);

		private enum LSA_AccessPolicy : long {
			POLICY_VIEW_LOCAL_INFORMATION = 0x00000001L,
			POLICY_VIEW_AUDIT_INFORMATION = 0x00000002L,
			POLICY_GET_PRIVATE_INFORMATION = 0x00000004L,
			POLICY_TRUST_ADMIN = 0x00000008L,
			POLICY_CREATE_ACCOUNT = 0x00000010L,
			POLICY_CREATE_SECRET = 0x00000020L,
			POLICY_CREATE_PRIVILEGE = 0x00000040L,
			POLICY_SET_DEFAULT_QUOTA_LIMITS = 0x00000080L,
			POLICY_SET_AUDIT_REQUIREMENTS = 0x00000100L,
			POLICY_AUDIT_LOG_ADMIN = 0x00000200L,
			POLICY_SERVER_ADMIN = 0x00000400L,
			POLICY_LOOKUP_NAMES = 0x00000800L,
			POLICY_NOTIFICATION = 0x00001000L
		}

		[DllImport("advapi32.dll", SetLastError=true)]
		private static extern int LsaAddAccountRights(
			IntPtr PolicyHandle,
			IntPtr AccountSid,
			LSA_UNICODE_STRING[] UserRights,
			int CountOfRights
			);
		[DllImportAttribute("advapi32.dll", EntryPoint="IsValidSid")]
		private static extern bool IsValidSid(IntPtr pSid);
		[DllImportAttribute("advapi32", EntryPoint="FreeSid")]
		public static extern void FreeSid(IntPtr pSid);
		[DllImport("advapi32.dll")]
		private static extern int LsaClose(
			IntPtr ObjectHandle
			);
		[DllImport("advapi32.dll")]
		private static extern int LsaNtStatusToWinError(
			int status
			);
		[DllImport("kernel32.dll")]
		private static extern int GetLastError();

		/// <summary>
		/// Assigns the specified privilege to the user specified
		/// </summary>
		/// <param name="accountName">Account Name</param>
		/// <param name="privilegeName">Privilege to assign to the Given Account</param>
		/// <param name="errorMessage">An error message, if any, of the last error that occurred</param>
		/// <returns>Returns zero if the function is successful otherwise non-zero is returned</returns>
		public static int SetRight(string accountName, string privilegeName, out string errorMessage) {
			int PolicyAccessRights = 0;
			int referencedDomainNameLength = 0;
			int sidLength =0;
			IntPtr SID = IntPtr.Zero;
			int lastError =0;
			System.Text.StringBuilder referencedDomainName = null;

			errorMessage = "";

			// The first call passes no buffer and zero sizes so that Windows reports the sizes
			// needed for the SID and the domain name. Its failure is expected, and its result is
			// ignored.
			LookupAccountName(null, accountName, SID, ref sidLength, referencedDomainName, ref referencedDomainNameLength, ref PolicyAccessRights);
			referencedDomainName = new System.Text.StringBuilder(referencedDomainNameLength);
			SID = Marshal.AllocHGlobal(sidLength);
			// PolicyAccessRights receives the account's kind from this lookup; it plays no part in
			// building the access mask.
			bool success = LookupAccountName(null, accountName, SID, ref sidLength, referencedDomainName, ref referencedDomainNameLength, ref PolicyAccessRights);
			if(!success) {
				lastError = Marshal.GetLastWin32Error();
				errorMessage = "An error occurred while Looking up the Account Name, Error Code: " + lastError;
			}
			else {
				// Combines every flag of LSA_AccessPolicy into one access mask for the policy
				// handle.
				int access = ((int)(LSA_AccessPolicy.POLICY_AUDIT_LOG_ADMIN |
					 LSA_AccessPolicy.POLICY_CREATE_ACCOUNT |
					 LSA_AccessPolicy.POLICY_CREATE_PRIVILEGE |
					 LSA_AccessPolicy.POLICY_GET_PRIVATE_INFORMATION |
					 LSA_AccessPolicy.POLICY_CREATE_SECRET |
					 LSA_AccessPolicy.POLICY_LOOKUP_NAMES |
					 LSA_AccessPolicy.POLICY_NOTIFICATION |
					 LSA_AccessPolicy.POLICY_SERVER_ADMIN |
					 LSA_AccessPolicy.POLICY_SET_AUDIT_REQUIREMENTS |
					 LSA_AccessPolicy.POLICY_SET_DEFAULT_QUOTA_LIMITS |
					 LSA_AccessPolicy.POLICY_TRUST_ADMIN |
					 LSA_AccessPolicy.POLICY_VIEW_AUDIT_INFORMATION |
					 LSA_AccessPolicy.POLICY_VIEW_LOCAL_INFORMATION));
				IntPtr PolicyHandle = IntPtr.Zero;
				LSA_UNICODE_STRING systemName = new LSA_UNICODE_STRING();
				// Both the system name and the object attributes are left zeroed; only the access
				// mask is chosen by this method.
				LSA_OBJECT_ATTRIBUTES objectAttributes = new LSA_OBJECT_ATTRIBUTES();
				int ntsResult = LsaOpenPolicy(ref systemName, ref objectAttributes, access, out PolicyHandle);
				// LSA calls return NTSTATUS values. Converting them gives 0 on success and a Win32
				// error code otherwise, and that code is what SetRight returns.
				lastError = LsaNtStatusToWinError(ntsResult);
				if(lastError !=0) {
					errorMessage = "An error occurred while opening the policy, Error Code: " + lastError;
				}
				else {
					LSA_UNICODE_STRING[] userRights = new LSA_UNICODE_STRING[1];
					userRights[0] = new LSA_UNICODE_STRING();
					userRights[0].Buffer = Marshal.StringToHGlobalUni(privilegeName);
					// LSA_UNICODE_STRING lengths are in bytes. A five-character name gives a
					// Length of 10 and a MaximumLength of 12; the extra two bytes hold the
					// terminating null that StringToHGlobalUni writes.
					userRights[0].Length = (UInt16)(privilegeName.Length * UnicodeEncoding.CharSize);
					userRights[0].MaximumLength = (UInt16)((privilegeName.Length + 1) * UnicodeEncoding.CharSize);
					ntsResult = LsaAddAccountRights(PolicyHandle, SID, userRights, 1);
					lastError = LsaNtStatusToWinError(ntsResult);
					if (lastError!=0) {
						errorMessage = "An error occurred while adding the account right, Error Code: " + lastError;
					}
					// The right's buffer is freed whether or not adding the right succeeded.
					Marshal.FreeHGlobal(userRights[0].Buffer);
					LsaClose(PolicyHandle);
				}
				Marshal.FreeHGlobal(SID);
			}
			return lastError;
		}

		private struct LSA_OBJECT_ATTRIBUTES {
			public int Length;
			public System.IntPtr RootDirectory;
			public LSA_UNICODE_STRING ObjectName;
			public int Attributes;
			public System.IntPtr SecurityDescriptor;
			public System.IntPtr SecurityQualityOfService;
		}

		/// <summary>
		/// A counted UTF-16 string in the LSA layout: the byte length, then the byte capacity, then
		/// a pointer to the unmanaged characters.
		/// </summary>
		private struct LSA_UNICODE_STRING {
			public ushort Length;
			public ushort MaximumLength;
			public System.IntPtr Buffer;
		}
	}
}
