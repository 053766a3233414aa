// Stand-in for Gardenor.Otd, an outside library that is not in this repository: the board
// addresses of a device and what each board is used for.
using System;
using System.Xml.Serialization;

namespace Gardenor.Otd
{
    public enum DeviceUsageType
    {
        Ccb,
        Fcb,
        Command,
        Unknow
    }

    /// <summary>
    /// One board of a device: its kind and its number among the boards of that kind.
    /// </summary>
    public class DeviceID
    {
        [XmlAttribute]
        public string Board { get; set; }

        [XmlAttribute]
        public int Number { get; set; }

        public override string ToString()
        {
            return Board + Number;
        }
    }

    public static class DeviceIDHelper
    {
        /// <summary>
        /// The usage type that the board's kind names; Unknow for any other kind.
        /// </summary>
        public static DeviceUsageType GetDeviceUsageType(DeviceID id)
        {
            DeviceUsageType type;
            return Enum.TryParse(id.Board, out type) ? type : DeviceUsageType.Unknow;
        }
    }

    public class ChipInformation
    {
        public string UID { get; set; }
    }
}
