/*
 * Fills a firmware type list with three fixed device-server types and marks the catalogue version
 * as built in. Each type is made by NewType, which sets the shared values and then takes a backup,
 * so RestoreValues later returns to exactly these values.
 */
namespace Lormerio.Common
{
    /// <summary>
    /// The catalogue compiled into the program, used when no PIBX file can be read.
    /// </summary>
    public class EmbededInfoBase
    {
        public void AddFirmwareTypes(FirmwareTypeList list, PibInfo pibInfo)
        {
            pibInfo.Version = "Built-in";
            list.Add(NewType("C1", "Serial Server One", "CobOS Servers", 1, "CobOSDevice", null));
            list.Add(NewType("C4", "Serial Server Four", "CobOS Servers", 4, "CobOSDevice", null));
            // Only this entry has a configuration file, so its OperatingSystem reads "Evolution";
            // the two above report "CobOS" through their device class.
            list.Add(NewType("E2", "Evolution Server Two", "Evolution Servers", 2, "EvolutionDevice", "config.xml"));
        }

        private static FirmwareType NewType(string id, string name, string family, int ports,
            string deviceClass, string evConfigFile)
        {
            FirmwareType ft = new FirmwareType(id, name, family);
            ft.DeviceType = "Device Server";
            ft.NumberOfPorts = ports;
            ft.DeviceClass = deviceClass;
            ft.EvConfigFile = evConfigFile;
            ft.BackupValues();
            return ft;
        }
    }
}
