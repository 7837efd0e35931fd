/*
 * Decides whether a path refers to another machine by comparing it with facts about this one,
 * gathered once in the constructor. Those facts are the local IP addresses, the machine name plus
 * "localhost", and the drive names that WMI lists with DriveType 4. IsNetworkPath checks
 * drive-letter paths against that drive list and UNC paths against the local names and addresses.
 * Every stored value is lower-cased so it can match the lower-cased path. Failures while gathering
 * are swallowed, which can leave a list partly filled or empty.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Management;

namespace NETCommon
{
    /// <summary>
    /// The PathInfo provides a means to determine whether or not a given path resides
    /// on a Network
    /// </summary>
    public class PathInfo
    {
        List<string> ipAddresses;
        List<string> localComputer;
        List<string> networkDrives;
        List<string> lowerCheckList;

        public PathInfo()
        {
            #region Get Network Addresses
            //Get the IP Addresses on this machine
            ipAddresses = new List<string>();
            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    IPInterfaceProperties ipip = ni.GetIPProperties();

                    foreach (IPAddressInformation ipa in ipip.AnycastAddresses)
                    {
                        ipAddresses.Add(ipa.Address.ToString().ToLower());
                    }

                    foreach (IPAddressInformation ipa in ipip.MulticastAddresses)
                    {
                        ipAddresses.Add(ipa.Address.ToString().ToLower());
                    }

                    foreach (IPAddressInformation ipa in ipip.UnicastAddresses)
                    {
                        ipAddresses.Add(ipa.Address.ToString().ToLower());
                    }
                }
            }
            catch { }
            #endregion

            #region Get Local Computer Names
            localComputer = new List<string>();
            localComputer.Add(Environment.MachineName.ToLower());
            localComputer.Add("localhost");
            #endregion

            #region Get Drives

            //Get the drives
            networkDrives = new List<string>();
            // If WMI cannot be queried, the drive list stays empty and every drive-letter path is
            // treated as local.
            try{
                using (ManagementClass mc = new ManagementClass("Win32_LogicalDisk"))
                    foreach (ManagementObject o in mc.GetInstances())
                    {
                        uint DriveType = Convert.ToUInt32(o.GetPropertyValue("DriveType"));
                        string Name = Convert.ToString(o.GetPropertyValue("Name"));

                        if (DriveType == 4 && !String.IsNullOrEmpty(Name))
                            networkDrives.Add(Name.ToLower());
                    }
            }
            catch{}
            #endregion

            lowerCheckList = new List<string>(ipAddresses);
            lowerCheckList.AddRange(localComputer);
        }

        public Boolean IsNetworkPath(string path)
        {
            if (path != null) 
                path = path.Trim().ToLower();

            // Trimming happens first, so a path made only of spaces also throws here.
            if (String.IsNullOrEmpty(path))
                throw new ArgumentNullException("The path is invalid");

            //Remote path's SHOULD be checked first before the network path check...
            //so, check the patch...
            if (path.Length < 2)
                return false;

            //Check a drive...
            else if (path[1] == ':')
            {
                // Compares only the first two characters. For example, "z:\data" becomes "z:", and
                // that is matched against the lower-cased disk names.
                if (networkDrives.Contains(path.Substring(0, 2)))
                    return true;
                else
                    return false;
            }

            //Check a remote computer...
            else if (path.StartsWith("\\"))
            {
                // For example, with "\\myhost\share" and the local name "myhost", the prefix
                // matches and the next character is a backslash, so the path is local.
                // "\\myhostx\share" fails that boundary test and falls through to be reported as
                // network.
                foreach (string s in lowerCheckList)
                {
                    // The server name must match a local name or address in full to be treated as local.
                    if (path.StartsWith("\\\\" + s) && (path.Length == s.Length + 2 || path[s.Length + 2] == '\\'))
                        return false;
                }

                // No local name or address matched the server part, so the path counts as remote.
                // Relative paths, which have neither a drive nor a leading backslash, reach the
                // throw below instead.
                return true;
            }
            else
                throw new ArgumentException("The path is invalid");
        }
    }
}
