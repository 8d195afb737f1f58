// Stand-in for the telemetry device: the device can't be had (see README.md). It keeps the four
// spaces of its data in memory, loaded from a small data file, answers reads from them and takes
// the single-coil and single-register writes.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MT_vc
{
    public class DeviceImage
    {
        /// <summary>Spaces 1 coils, 2 binary inputs, 3 holding registers, 4 input registers.</summary>
        private readonly ushort[][] spaces = new ushort[5][];

        public DeviceImage()
        {
            for (int space = 1; space <= 4; space++)
                spaces[space] = new ushort[0x10000];
        }

        /// <summary>Lines "space address value" (value decimal or 0x hex); '#' starts a comment.</summary>
        public static DeviceImage Load(string path)
        {
            DeviceImage device = new DeviceImage();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split('#')[0].Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0)
                    continue;
                string value = f[2];
                device[int.Parse(f[0]), int.Parse(f[1])] = value.StartsWith("0x")
                    ? ushort.Parse(value.Substring(2), NumberStyles.HexNumber) : ushort.Parse(value);
            }
            return device;
        }

        public ushort this[int space, int address]
        {
            get { return spaces[space][address]; }
            set { spaces[space][address] = (space <= 2 && value != 0) ? (ushort)1 : value; }
        }

        /// <summary>The answer to a service frame: ActResponse to ActRequest, else none.</summary>
        public byte[] Answer(byte[] frame)
        {
            return frame.SequenceEqual(RsFrame.ActRequest) ? (byte[])RsFrame.ActResponse.Clone() : null;
        }

        /// <summary>
        /// Reads pack bits LSB-first (spaces 1, 2) or two bytes a register, high byte first (3, 4);
        /// the answer's data must fit its one-byte count. Space 5 sets a coil (Num 0xFF00 or 0),
        /// space 6 a holding register. False for a request that the device refuses.
        /// </summary>
        public bool Execute(RtuData request)
        {
            int space = request.Space, address = request.Addr, count = request.Num;
            switch (space)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    int bytes = space <= 2 ? (count + 7) / 8 : count * 2;
                    if (count == 0 || bytes > 255 || address + count > 0x10000)
                        return false;
                    byte[] data = new byte[bytes];
                    for (int i = 0; i < count; i++)
                    {
                        ushort value = spaces[space][address + i];
                        if (space <= 2)
                            data[i / 8] |= (byte)(value << (i % 8));
                        else
                        {
                            data[2 * i] = (byte)(value >> 8);
                            data[2 * i + 1] = (byte)value;
                        }
                    }
                    request.Data = data;
                    request.Ans0 = request.Space;
                    request.Ans1 = (byte)bytes;
                    return true;
                case 5:
                    if (count != 0xFF00 && count != 0)
                        return false;
                    spaces[1][address] = (ushort)(count == 0 ? 0 : 1);
                    break;
                case 6:
                    spaces[3][address] = request.Num;
                    break;
                default:
                    return false;
            }
            request.Ans0 = request.Space;
            return true;
        }
    }
}
