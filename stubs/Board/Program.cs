// The board stand-in: answers the LanraRio board's commands over TCP on 127.0.0.1, as notes/protocols.md part B describes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Board
{
    /// <summary>
    /// Usage: mono Board.exe [option value]...; every option may be left out.
    ///   --port N                    TCP port on 127.0.0.1; 0 (the default) picks a free one; prints "listening PORT"
    ///   --version MAJOR.MINOR       program number answered to V# (default 0.84)
    ///   --ecu 0|1                   connected with the ECU (T# byte 0, last byte of S#); the stdin line "ecu 0|1" changes it
    ///   --ecu500 0|1                500 ECU (T# byte 3): engine logs get type 1, CAN message logs type 3
    ///   --dealer 0|1, --keep-cleared 0|1, --fast 0|1     dealer mode, keep-cleared DTC, fast scan (T# bytes 4, 5, 6)
    ///   --logging L|M|A|B           a log of that kind is being recorded from the start (T# byte 1 for L, else 2)
    ///   --pid MASK                  PID enable mask, decimal or 0x hex (T# bytes 9-10)
    ///   --tilt TYPE,SPEED           jet nozzle tilt, type 0-3, speed 0-255 (T# bytes 7-8)
    ///   --vin TEXT, --engine TEXT, --serial HEX         VIN (12 chars), engine number (8 chars), serial (10 hex digits)
    ///   --packets FILE              engine value packets, raw, 46 bytes each, sent in turn for S# (cyclic)
    ///   --can-packets FILE          CAN packets, raw, 16 bytes each: one is recorded per S# while a CAN log runs (cyclic)
    ///   --log TYPE,FAST,TICKS,FILE  a stored log (repeatable): type 0-5, fast 0|1, start ticks, FILE its raw packets
    ///                               (46 bytes each for types 0-1, 16 for 2-5); ids are given from 1 in order
    ///   --dtc CODE                  a DTC (repeatable), the 4 hex digits shown after "P", e.g. 0123
    ///   --program-out FILE          where the program received after U is saved
    ///   --fail LETTERS              these commands answer 1 (failure) and change nothing; any of LMABPDGiFlEKJU
    ///   --mute LETTERS              these commands get no answer at all, so the app times out
    ///   --fail-chunk N, --mute-chunk N                  program chunk N (from 1) answers 1 / gets no answer
    /// </summary>
    public static class Program
    {
        // StatusBytesFormat_9 and CANbytes packet sizes (LogDataVersion.GetValuePacketSize).
        private const int PacketSize = 46;
        private const int CanPacketSize = 16;
        private const int PacketsPerBlock = 2000;
        private const int ProgramChunkSize = 3000;
        private const byte Success = 0;
        private const byte Failure = 1;

        private class BoardLog
        {
            public byte Id;
            public byte Type;
            public bool Fast;
            public long Ticks;
            public List<byte[]> Packets = new List<byte[]>();
        }

        private static byte major = 0, minor = 84;
        private static volatile bool ecu;
        private static bool ecu500, dealer, keepCleared, fast;
        private static byte tiltType, tiltSpeed;
        private static ushort pid;
        private static byte[] vin = new byte[12], engine = new byte[8], serial = new byte[5];
        private static List<byte[]> packets = new List<byte[]>(), canPackets = new List<byte[]>();
        private static int nextPacket, nextCanPacket;
        private static readonly List<BoardLog> logs = new List<BoardLog>();
        private static byte nextLogId = 1;
        private static readonly List<byte[]> dtcs = new List<byte[]>();
        private static string programOut, fail = "", mute = "";
        private static int failChunk, muteChunk;
        // The letter of the log being recorded ('\0' when none) and the log it fills.
        private static char recording;
        private static BoardLog recorded;
        // Cursors of the H#, k# and I# sequences, reset by C#, j# and G.
        private static int nextHeader, nextDtc, nextBlockPacket;
        private static BoardLog transferred;
        // Program update: the length U announced (-1 outside data mode), the bytes received, the chunks counted.
        private static int programLength = -1, programChunk;
        private static MemoryStream program;
        // Appended to the command's printed line.
        private static string note;

        public static void Main(string[] args)
        {
            int port = 0;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string value = args[i + 1];
                string[] parts = value.Split(',');
                switch (args[i])
                {
                    case "--port": port = int.Parse(value); break;
                    case "--version": major = byte.Parse(value.Split('.')[0]); minor = byte.Parse(value.Split('.')[1]); break;
                    case "--ecu": ecu = value == "1"; break;
                    case "--ecu500": ecu500 = value == "1"; break;
                    case "--dealer": dealer = value == "1"; break;
                    case "--keep-cleared": keepCleared = value == "1"; break;
                    case "--fast": fast = value == "1"; break;
                    case "--logging": StartRecording(value[0], DateTime.Now.Ticks); break;
                    case "--pid": pid = Convert.ToUInt16(value, value.StartsWith("0x") ? 16 : 10); break;
                    case "--tilt": tiltType = byte.Parse(parts[0]); tiltSpeed = byte.Parse(parts[1]); break;
                    case "--vin": vin = Text(value, 12); break;
                    case "--engine": engine = Text(value, 8); break;
                    case "--serial": serial = Enumerable.Range(0, 5).Select(b => Convert.ToByte(value.Substring(2 * b, 2), 16)).ToArray(); break;
                    case "--packets": packets = Split(value, PacketSize); break;
                    case "--can-packets": canPackets = Split(value, CanPacketSize); break;
                    case "--log":
                        parts = value.Split(new[] { ',' }, 4);
                        BoardLog log = new BoardLog() { Id = nextLogId++, Type = byte.Parse(parts[0]), Fast = parts[1] == "1", Ticks = long.Parse(parts[2]) };
                        log.Packets = Split(parts[3], log.Type < 2 ? PacketSize : CanPacketSize);
                        logs.Add(log);
                        break;
                    case "--dtc": dtcs.Add(new[] { Convert.ToByte(value.TrimStart('P').Substring(0, 2), 16), Convert.ToByte(value.TrimStart('P').Substring(2, 2), 16) }); break;
                    case "--program-out": programOut = value; break;
                    case "--fail": fail = value; break;
                    case "--mute": mute = value; break;
                    case "--fail-chunk": failChunk = int.Parse(value); break;
                    case "--mute-chunk": muteChunk = int.Parse(value); break;
                    default:
                        Console.WriteLine("unknown option " + args[i] + "; the options are listed at the top of Program.cs");
                        Environment.Exit(1);
                        break;
                }
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening " + ((IPEndPoint)listener.LocalEndpoint).Port);
            new Thread(ReadCommands) { IsBackground = true }.Start();
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    client.NoDelay = true;
                    Console.WriteLine("connected");
                    Serve(client.GetStream());
                    Console.WriteLine("disconnected");
                }
                programLength = -1;
            }
        }

        private static void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "ecu 0" || line.Trim() == "ecu 1")
                {
                    ecu = line.Trim() == "ecu 1";
                    Console.WriteLine("ecu " + (ecu ? "connected" : "not connected"));
                }
                else
                    Console.WriteLine("commands: ecu 0|1");
            }
        }

        /// <summary>
        /// Buffers the bytes read and takes whole commands off the front, their length told by the first byte
        /// (or, after U, whole program chunks); writes each answer as it is, with nothing around it.
        /// </summary>
        private static void Serve(NetworkStream stream)
        {
            List<byte> pending = new List<byte>();
            byte[] buffer = new byte[4096];
            int read;
            try
            {
                while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    pending.AddRange(buffer.Take(read));
                    while (pending.Count > 0)
                    {
                        int length = programLength >= 0 ? Math.Min(ProgramChunkSize, programLength - (int)program.Length) : CommandLength((char)pending[0]);
                        if (length == 0)
                        {
                            Console.WriteLine("unknown command byte " + pending[0].ToString("X2") + ", dropped");
                            pending.RemoveAt(0);
                            continue;
                        }
                        if (pending.Count < length)
                            break;
                        byte[] command = pending.GetRange(0, length).ToArray();
                        pending.RemoveRange(0, length);
                        byte[] answer = programLength >= 0 ? ProgramChunk(command) : Answer(command);
                        if (answer != null)
                            stream.Write(answer, 0, answer.Length);
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        private static int CommandLength(char letter)
        {
            if ("VTSPCHIjki".IndexOf(letter) >= 0)
                return 2;
            if ("DGFlE".IndexOf(letter) >= 0)
                return 3;
            if (letter == 'K' || letter == 'J')
                return 4;
            if (letter == 'U')
                return 6;
            if ("LMAB".IndexOf(letter) >= 0)
                return 10;
            return 0;
        }

        private static byte[] Answer(byte[] command)
        {
            char letter = (char)command[0];
            byte[] answer = null;
            note = "";
            if (mute.IndexOf(letter) >= 0)
                note = " (muted)";
            else if (fail.IndexOf(letter) >= 0 && "LMABPDGiFlEKJU".IndexOf(letter) >= 0)
                answer = new[] { Failure };
            else
                answer = Execute(letter, command);
            string shown = command.Length == 2 ? Encoding.ASCII.GetString(command) : letter + " " + Hex(command.Skip(1).Take(command.Length - 2)) + " #";
            Console.WriteLine(shown + " -> " + Show(answer) + note);
            return answer;
        }

        private static byte[] Execute(char letter, byte[] command)
        {
            switch (letter)
            {
                case 'V':
                    return new[] { major, minor };
                case 'T':
                    return Status();
                case 'S':
                    return EngineStatus();
                case 'L':
                case 'M':
                case 'A':
                case 'B':
                    if (recording != '\0')
                        return Result(false);
                    StartRecording(letter, BitConverter.ToInt64(command, 1));
                    return Result(true);
                case 'P':
                    if (recording == '\0')
                        return Result(false);
                    recorded.Id = nextLogId++;
                    logs.Add(recorded);
                    note = " (log " + recorded.Id + " kept: type " + recorded.Type + ", " + recorded.Packets.Count + " packets)";
                    recording = '\0';
                    return Result(true);
                case 'C':
                    nextHeader = 0;
                    return new[] { (byte)Math.Min(logs.Count, 255) };
                case 'H':
                    return nextHeader < logs.Count ? Header(logs[nextHeader++]) : null;
                case 'D':
                    return Result(logs.RemoveAll(l => l.Id == command[1]) > 0);
                case 'G':
                    transferred = logs.FirstOrDefault(l => l.Id == command[1]);
                    nextBlockPacket = 0;
                    return Result(transferred != null);
                case 'I':
                    if (transferred == null)
                        return null;
                    int count = Math.Min(PacketsPerBlock, transferred.Packets.Count - nextBlockPacket);
                    byte[] block = transferred.Packets.Skip(nextBlockPacket).Take(count).SelectMany(p => p).ToArray();
                    nextBlockPacket += count;
                    note = " (log " + transferred.Id + ": " + nextBlockPacket + " of " + transferred.Packets.Count + " packets sent)";
                    return block;
                case 'j':
                    nextDtc = 0;
                    return new[] { (byte)Math.Min(dtcs.Count, 255) };
                case 'k':
                    return nextDtc < dtcs.Count ? dtcs[nextDtc++] : null;
                case 'i':
                    dtcs.Clear();
                    return Result(true);
                case 'F':
                    dealer = command[1] != 0;
                    return Result(true);
                case 'l':
                    keepCleared = command[1] != 0;
                    return Result(true);
                case 'E':
                    fast = command[1] != 0;
                    return Result(true);
                case 'K':
                    pid = BitConverter.ToUInt16(command, 1);
                    return Result(true);
                case 'J':
                    tiltType = command[1];
                    tiltSpeed = command[2];
                    return Result(true);
                default:
                    // U: the program's length follows, then the program itself in chunks.
                    programLength = BitConverter.ToInt32(command, 1);
                    program = new MemoryStream();
                    programChunk = 0;
                    note = " (waiting for " + programLength + " bytes of program)";
                    return Result(true);
            }
        }

        private static void StartRecording(char letter, long ticks)
        {
            byte type = (byte)(letter == 'L' ? 0 : letter == 'M' ? 2 : letter == 'A' ? 4 : 5);
            if ((letter == 'L' || letter == 'M') && ecu500)
                type++;
            recording = letter;
            recorded = new BoardLog() { Type = type, Fast = fast, Ticks = ticks };
        }

        /// <summary>
        /// The 36-byte T# answer: seven flags, tilt type and speed, PID mask, VIN, engine number, serial.
        /// </summary>
        private static byte[] Status()
        {
            byte[] status = new byte[36];
            status[0] = Bool(ecu);
            status[1] = Bool(recording == 'L');
            status[2] = Bool(recording != '\0' && recording != 'L');
            status[3] = Bool(ecu500);
            status[4] = Bool(dealer);
            status[5] = Bool(keepCleared);
            status[6] = Bool(fast);
            status[7] = tiltType;
            status[8] = tiltSpeed;
            BitConverter.GetBytes(pid).CopyTo(status, 9);
            vin.CopyTo(status, 11);
            engine.CopyTo(status, 23);
            serial.CopyTo(status, 31);
            return status;
        }

        /// <summary>
        /// The S# answer: the next engine packet and the ECU flag. The packet, or a CAN packet for a CAN log, goes
        /// into the log being recorded.
        /// </summary>
        private static byte[] EngineStatus()
        {
            byte[] packet = new byte[PacketSize];
            if (packets.Count > 0)
            {
                packet = packets[nextPacket];
                nextPacket = (nextPacket + 1) % packets.Count;
            }
            if (recording == 'L')
                recorded.Packets.Add(packet);
            else if (recording != '\0' && canPackets.Count > 0)
            {
                recorded.Packets.Add(canPackets[nextCanPacket]);
                nextCanPacket = (nextCanPacket + 1) % canPackets.Count;
            }
            byte[] answer = new byte[PacketSize + 1];
            packet.CopyTo(answer, 0);
            answer[PacketSize] = Bool(ecu);
            return answer;
        }

        /// <summary>
        /// The 42-byte H# answer; the packet count sits 4 bytes before the end.
        /// </summary>
        private static byte[] Header(BoardLog log)
        {
            byte[] header = new byte[42];
            header[1] = log.Id;
            header[2] = log.Type;
            header[3] = Bool(log.Fast);
            vin.CopyTo(header, 4);
            engine.CopyTo(header, 16);
            serial.CopyTo(header, 24);
            BitConverter.GetBytes(log.Ticks).CopyTo(header, 29);
            BitConverter.GetBytes((ushort)log.Packets.Count).CopyTo(header, 38);
            return header;
        }

        /// <summary>
        /// Acknowledges one program chunk; after the last one the program is saved and the new number is 0.84.
        /// </summary>
        private static byte[] ProgramChunk(byte[] data)
        {
            byte[] answer = null;
            note = "";
            programChunk++;
            if (programChunk == muteChunk)
            {
                programLength = -1;
                note = " (muted)";
            }
            else if (programChunk == failChunk)
            {
                programLength = -1;
                answer = Result(false);
            }
            else
            {
                program.Write(data, 0, data.Length);
                answer = Result(true);
                if (program.Length == programLength)
                {
                    programLength = -1;
                    if (programOut != null)
                        File.WriteAllBytes(programOut, program.ToArray());
                    major = 0;
                    minor = 84;
                    note = " (program of " + program.Length + " bytes received" + (programOut != null ? ", saved to " + programOut : "") + "; now 0.84)";
                }
            }
            Console.WriteLine("program chunk " + programChunk + " (" + data.Length + " bytes) -> " + Show(answer) + note);
            return answer;
        }

        private static byte[] Result(bool success)
        {
            return new[] { success ? Success : Failure };
        }

        private static byte Bool(bool value)
        {
            return (byte)(value ? 1 : 0);
        }

        private static byte[] Text(string value, int length)
        {
            byte[] text = new byte[length];
            byte[] ascii = Encoding.ASCII.GetBytes(value);
            Array.Copy(ascii, text, Math.Min(ascii.Length, length));
            return text;
        }

        private static List<byte[]> Split(string file, int size)
        {
            byte[] data = File.ReadAllBytes(file);
            List<byte[]> list = new List<byte[]>();
            for (int i = 0; i + size <= data.Length; i += size)
            {
                byte[] packet = new byte[size];
                Array.Copy(data, i, packet, 0, size);
                list.Add(packet);
            }
            return list;
        }

        private static string Hex(IEnumerable<byte> bytes)
        {
            return string.Join(" ", bytes.Select(b => b.ToString("X2")));
        }

        private static string Show(byte[] answer)
        {
            if (answer == null)
                return "no answer";
            return answer.Length <= 8 ? Hex(answer) : answer.Length + " bytes";
        }
    }
}
