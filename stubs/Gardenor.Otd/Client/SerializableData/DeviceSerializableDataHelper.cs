// Stand-in for Gardenor.Otd.Client.SerializableData's DeviceSerializableDataHelper, an outside
// library that is not in this repository: reads and writes the board data of a simulated device
// (see DeviceManager), reporting progress as c of m steps.
using System;
using System.IO;
using System.Xml.Serialization;

namespace Gardenor.Otd.Client.SerializableData
{
    public class DeviceSerializableDataHelper : IDisposable
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(BoardData));
        private readonly DeviceManager device;

        public DeviceSerializableDataHelper(DeviceManager device)
        {
            this.device = device;
        }

        /// <summary>
        /// Reads the board's data, with the UID of the board's chip.
        /// </summary>
        public void GetBoardData(out BoardData data, DeviceID id, Action<int, int> progress)
        {
            SimulatedBoard board = device.Device.Board(id);
            progress(1, 2);
            data = Copy(board.BoardData);
            data.ChipInformation = new ChipInformation { UID = board.ChipUID };
            progress(2, 2);
        }

        /// <summary>
        /// Writes the data to the board and keeps it in the device's file.
        /// </summary>
        public void SetBoardData(BoardData data, DeviceID id, Action<int, int> progress)
        {
            device.Device.Board(id).BoardData = Copy(data);
            progress(1, 2);
            device.Save();
            progress(2, 2);
        }

        /// <summary>
        /// A copy through XML, so that the device and its caller never share one object.
        /// </summary>
        private static BoardData Copy(BoardData data)
        {
            StringWriter xml = new StringWriter();
            Serializer.Serialize(xml, data);
            return (BoardData)Serializer.Deserialize(new StringReader(xml.ToString()));
        }

        public void Dispose()
        {
        }
    }
}
