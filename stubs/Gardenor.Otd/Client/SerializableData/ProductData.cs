// Stand-in for Gardenor.Otd.Client.SerializableData, an outside library that is not in this
// repository: a product's data as it is read from a device and kept in XML files.
using System.Xml.Serialization;

namespace Gardenor.Otd.Client.SerializableData
{
    public class ProductData
    {
        public string ProductSN { get; set; }

        public BoardInformation[] BoardInformation { get; set; }
    }

    public class BoardInformation
    {
        public DeviceID DeviceID { get; set; }

        /// <summary>
        /// Null for a board whose data has not been read.
        /// </summary>
        public BoardData BoardData { get; set; }

        /// <summary>
        /// The chip that the board data was read from.
        /// </summary>
        public ChipInformation GetChipInformation()
        {
            return BoardData.ChipInformation;
        }
    }

    /// <summary>
    /// The data of a board; a command board's is plain BoardData.
    /// </summary>
    [XmlInclude(typeof(CcbData))]
    [XmlInclude(typeof(FcbData))]
    public class BoardData
    {
        public string BoardSN { get; set; }

        public ChipInformation ChipInformation { get; set; }

        public string GetBoardSN()
        {
            return BoardSN;
        }
    }

    public class CcbData : BoardData
    {
    }

    public class FcbData : BoardData
    {
    }
}
