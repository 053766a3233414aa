// Stand-in for Gardenor.Otd.Client, an outside library that talks to real devices, which are not
// here: each simulated device is one XML file (see Devices/) in the folder that the environment
// variable OTD_DEVICE_FOLDER names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Gardenor.Otd.Client.SerializableData;

namespace Gardenor.Otd.Client
{
    public class DeviceDescription
    {
        public string SN { get; internal set; }

        internal string FileName { get; set; }
    }

    public class DeviceManager : IDisposable
    {
        public const string FolderVariable = "OTD_DEVICE_FOLDER";

        internal readonly SimulatedDevice Device;
        private readonly string fileName;

        private DeviceManager(string fileName)
        {
            this.fileName = fileName;
            Device = SimulatedDevice.Load(fileName);
        }

        /// <summary>
        /// The devices whose files are in the folder, by file name.
        /// </summary>
        public static IEnumerable<DeviceDescription> EnumDevices()
        {
            string folder = Environment.GetEnvironmentVariable(FolderVariable);
            if (string.IsNullOrEmpty(folder))
                throw new InvalidOperationException(FolderVariable + " names no folder of simulated devices.");
            string[] files = Directory.GetFiles(folder, "*.xml");
            Array.Sort(files, StringComparer.Ordinal);
            List<DeviceDescription> devices = new List<DeviceDescription>();
            foreach (string file in files)
                devices.Add(new DeviceDescription { SN = SimulatedDevice.Load(file).SN, FileName = file });
            return devices;
        }

        /// <summary>
        /// Opens the device: reads its file.
        /// </summary>
        public static DeviceManager Create(DeviceDescription description)
        {
            return new DeviceManager(description.FileName);
        }

        public List<DeviceID> DeviceIDCollection
        {
            get { return Device.Boards.ConvertAll(board => board.DeviceID); }
        }

        public string GetSerialNumber()
        {
            return Device.ProductSN;
        }

        public ChipInformation GetChipInformation(DeviceID id)
        {
            return new ChipInformation { UID = Device.Board(id).ChipUID };
        }

        internal void Save()
        {
            Device.Save(fileName);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The content of a simulated device's file.
    /// </summary>
    [XmlRoot("Device")]
    public class SimulatedDevice
    {
        [XmlAttribute]
        public string SN { get; set; }

        public string ProductSN { get; set; }

        [XmlArrayItem("Board")]
        public List<SimulatedBoard> Boards { get; set; }

        internal SimulatedBoard Board(DeviceID id)
        {
            SimulatedBoard board = Boards.Find(b => b.DeviceID.ToString() == id.ToString());
            if (board == null)
                throw new ArgumentException("The device has no board " + id + ".");
            return board;
        }

        internal static SimulatedDevice Load(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                return (SimulatedDevice)new XmlSerializer(typeof(SimulatedDevice)).Deserialize(stream);
        }

        internal void Save(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Create))
                new XmlSerializer(typeof(SimulatedDevice)).Serialize(stream, this);
        }
    }

    public class SimulatedBoard
    {
        public DeviceID DeviceID { get; set; }

        /// <summary>
        /// The UID of the board's chip, which writing data does not change.
        /// </summary>
        public string ChipUID { get; set; }

        public BoardData BoardData { get; set; }
    }
}
