/*
 * Reads four hardware identifiers through WMI once, in the constructor, and keeps them for the
 * object's life: the serial of the disk holding C:, the first processor's ProcessorId, the first
 * BIOS element's Name and the first baseboard's serial. GetComponets joins them with carets as
 * plain text, while GetComponents(key) passes the same string to Cryptor in token mode and returns
 * Base64 cipher text. Any value that fails or comes back shorter than two characters is replaced
 * by its own property name.
 */
using System;
using System.Management;
using Portal;

namespace cynolor.Controls
{
    public class cynolor_Components
    {

        private string HDD { set; get; }
        private string CPU { set; get; }
        private string Bios { set; get; }
        private string Motherboard { set; get; }

        public cynolor_Components()
        {
            GetComponents();
        }

        public string GetComponents(string key)
        {

            return getComponents(key);

        }

        public string GetComponets()
        {
            // If every lookup failed, this gives "HDD^CPU^Bios^Motherboard".
            return string.Format("{0}^{1}^{2}^{3}", HDD, CPU, Bios, Motherboard);
        }

        private string getComponents(string key)
        {
            var t = string.Format("{0}^{1}^{2}^{3}", HDD, CPU, Bios, Motherboard);
            // Token type is the one Cryptor mode that encrypts with the given key in a form a
            // token-type Decrypt with that key reverses.
            Cryptor crypt = new Cryptor(t, Cryptor.Action.Encrypt, Cryptor.ActionType.token, key);
            return crypt.Result;
        }

        private void GetComponents()
        {

            var moSearch = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_DiskDrive");

            try
            {
                foreach (ManagementObject wmi_HD in moSearch.Get())
                {

                    // Walks disk to partition to logical disk to find which physical disk carries
                    // C:; break leaves only the innermost loop, so later disks are still scanned
                    // and a later match would overwrite HDD.
                    ManagementObjectCollection partitionCollection = wmi_HD.GetRelated("Win32_DiskPartition");
                    // associate partitions with logical disks (drive letter volumes)
                    foreach (ManagementObject partition in partitionCollection)
                    {
                        ManagementObjectCollection logicalCollection = partition.GetRelated("Win32_LogicalDisk");
                        foreach (ManagementObject logical in logicalCollection)
                        {
                            if (logical["Name"].ToString() == "C:")
                            {
                                HDD = wmi_HD["SerialNumber"].ToString();
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Calling ToString on a missing property throws and lands here, which also
                // discards any serial already found.
                HDD = "HDD";
            }

            // Also covers finding no C: drive and blank serials: an empty or one-character value
            // counts as absent.
            if (HDD == null || HDD.Length < 2)
                HDD = "HDD";

            // Get CPU ID

            try
            {
                moSearch = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");

                foreach (ManagementObject wmi_PD in moSearch.Get())
                {
                    CPU = wmi_PD["ProcessorId"].ToString();
                    break;
                }
            }
            catch
            {
                CPU = "CPU";
            }

            if (CPU == null || CPU.Length < 2)
                CPU = "CPU";
            // Get BIOS ID
            try
            {
                moSearch = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM CIM_BIOSElement");
                foreach (ManagementObject wmi_PD in moSearch.Get())
                {
                    Bios = wmi_PD["Name"].ToString();
                    break;
                }
            }
            catch
            {
                Bios = "Bios";
            }
            if (Bios == null || Bios.Length < 2)
                Bios = "Bios";

            // Get MotherBoard ID
            try
            {
                moSearch = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_BaseBoard");
                foreach (ManagementObject wmi_PD in moSearch.Get())
                {
                    Motherboard = wmi_PD["SerialNumber"].ToString();
                    break;
                }
            }
            catch
            {
                Motherboard = "Motherboard";
            }
            // Same fallback rule as the other three, so every part of the joined string has at
            // least two characters.
            if (Motherboard == null || Motherboard.Length < 2)
                Motherboard = "Motherboard";
        }
    }
}
