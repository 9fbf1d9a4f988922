// The LanraRio server stand-in: SOAP 1.1 web methods the app calls, over HttpListener on 127.0.0.1; it grants no role.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using CyraNor;

namespace LanraRioServer
{
    /// <summary>
    /// Usage: LanraRioServer.exe [port [logsFolder [accountsFile]]]. Port 0 (the default) picks a free port.
    /// Requests are handled one at a time; the operator's commands come on stdin.
    /// </summary>
    public static class Program
    {
        private const string Tns = "http://tempuri.org/";
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        // The path of the URL in the proxy's constructor (WebService.cs).
        private const string Path = "/lanrario/LanraRio007.asmx";

        private static readonly Dictionary<string, UserWithRoles> accounts = new Dictionary<string, UserWithRoles>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, XmlSerializer> serializers = new Dictionary<string, XmlSerializer>();
        private static readonly RemoteDevicesManager devices = new RemoteDevicesManager() { MessagesManager = new ServerMessagesManager() };
        private static string logsFolder;
        private static string accountsFile;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            logsFolder = args.Length > 1 ? args[1] : "logs";
            accountsFile = args.Length > 2 ? args[2] : null;
            Directory.CreateDirectory(logsFolder);
            // One account a line: user name, tab, hash of user name and password.
            if (accountsFile != null && File.Exists(accountsFile))
                foreach (string[] account in File.ReadAllLines(accountsFile).Select(l => l.Split('\t')))
                    accounts[account[0]] = new UserWithRoles() { UserName = account[0], Hash = account[1] };

            if (port == 0)
            {
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
            }
            string url = "http://127.0.0.1:" + port + Path;
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            Console.WriteLine("listening " + url);

            new Thread(ReadCommands) { IsBackground = true }.Start();
            while (true)
                Handle(listener.GetContext());
        }

        #region operator
        private static void ReadCommands()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                RemoteDevice device;
                if (words.Length == 0)
                    continue;
                else if (!(words.Length == 2 && words[0] == "cleardtc") && !(words.Length == 3 && words[0] == "keepcleareddtc" && (words[2] == "on" || words[2] == "off")))
                    Console.WriteLine("commands: cleardtc <userName> | keepcleareddtc <userName> on|off");
                else if ((device = devices.GetDevices().FirstOrDefault(d => d.UserName.Equals(words[1], StringComparison.OrdinalIgnoreCase))) == null)
                    Console.WriteLine("no device " + words[1]);
                else if (words[0] == "cleardtc")
                {
                    device.ClearDTCCommand.Executing = true;
                    Console.WriteLine("cleardtc set for " + device.UserName);
                }
                else
                {
                    // The device only toggles its flag, so the toggle is asked for when the flag differs.
                    device.ChangeKeepClearedDTCCommand.Executing = device.State.KeepClearedDTCOn != (words[2] == "on");
                    Console.WriteLine("keepcleareddtc " + words[2] + (device.ChangeKeepClearedDTCCommand.Executing ? " sent to " : " already set on ") + device.UserName);
                }
            }
        }
        #endregion

        #region web methods
        private static object Invoke(XmlElement call)
        {
            switch (call.LocalName)
            {
                case "ValidateUser2":
                    return ValidateUser(Read<UserWithRoles>(call, "userWithRoles"));
                case "RegisterNewAccount2":
                    return RegisterNewAccount(Read<UserWithRoles>(call, "userWithRoles"));
                case "SaveLog":
                    SaveLog(Read<string>(call, "userName"), Read<string>(call, "password"), Read<Log>(call, "log"));
                    return null;
                case "UpdateDeviceStatusAndGetDevices":
                    RemoteDevice device = Read<RemoteDevice>(call, "updatedRemoteDevice");
                    Authenticate(device.UserName, Read<string>(call, "password"));
                    return devices.UpdateDeviceStatusAndGetDevices(device);
                default:
                    throw new Exception("Unknown web method " + call.LocalName);
            }
        }

        private static UserWithRoles ValidateUser(UserWithRoles user)
        {
            UserWithRoles account;
            if (user.UserName == null || !accounts.TryGetValue(user.UserName, out account) || HashOf(account.UserName, user.Password) != account.Hash)
                return Refuse(user, "Invalid user name or password");
            if (!user.HasValidHash())
                return Refuse(user, "Invalid hash");
            Console.WriteLine("signed in " + account.UserName);
            return Answer(account.UserName, user);
        }

        private static UserWithRoles RegisterNewAccount(UserWithRoles user)
        {
            if (user.UserName == null || accounts.ContainsKey(user.UserName))
                throw new Exception("The user name " + user.UserName + " is already taken");
            accounts[user.UserName] = new UserWithRoles() { UserName = user.UserName, Hash = HashOf(user.UserName, user.Password) };
            if (accountsFile != null)
                File.AppendAllText(accountsFile, user.UserName + "\t" + accounts[user.UserName].Hash + "\n");
            Console.WriteLine("registered " + user.UserName);
            return Answer(user.UserName, user);
        }

        private static void SaveLog(string userName, string password, Log log)
        {
            log.UserName = Authenticate(userName, password).UserName;
            log.LogId = Directory.GetFiles(logsFolder).Length + 1;
            log.UploadDate = DateTime.UtcNow;
            string file = System.IO.Path.Combine(logsFolder, log.FileName);
            File.WriteAllBytes(file, log.ValuesData ?? new byte[0]);
            Console.WriteLine("log saved {0}: {1} bytes from {2}, {3} {4} {5} {6}, VIN {7}, engine {8}, created {9:s}, notes: {10}", file, log.ValuesDataLenght, log.UserName,
                log.Type, log.DataVersionType, log.EcuType, log.SpeedType, log.Vin, log.EngineNumber, log.CreationDate, log.Notes);
        }
        #endregion

        #region accounts
        private static string HashOf(string userName, string password)
        {
            return new UserWithRoles() { UserName = userName, Password = password }.Hash;
        }

        private static UserWithRoles Authenticate(string userName, string password)
        {
            UserWithRoles account;
            if (userName == null || !accounts.TryGetValue(userName, out account) || HashOf(account.UserName, password) != account.Hash)
                throw new Exception("Invalid user name or password");
            return account;
        }

        private static UserWithRoles Answer(string userName, UserWithRoles user)
        {
            // The Password setter sets the hash of the stored user name and the password.
            return new UserWithRoles() { UserName = userName, Password = user.Password, SavePassword = user.SavePassword, Roles = NoRoles() };
        }

        private static UserWithRoles Refuse(UserWithRoles user, string message)
        {
            Console.WriteLine("refused " + user.UserName + ": " + message);
            user.Error = true;
            user.Message = message;
            user.Roles = NoRoles();
            return user;
        }

        // No role is ever granted.
        private static bool[] NoRoles()
        {
            return new bool[Enum.GetValues(typeof(RoleName)).Length];
        }
        #endregion

        #region SOAP
        private static void Handle(HttpListenerContext context)
        {
            byte[] answer;
            try
            {
                XmlDocument request = new XmlDocument();
                request.Load(context.Request.InputStream);
                XmlElement call = (XmlElement)request.DocumentElement["Body", Soap].FirstChild;
                object result = Invoke(call);
                answer = Envelope(writer =>
                {
                    writer.WriteStartElement(call.LocalName + "Response", Tns);
                    if (result != null)
                        SerializerOf(result.GetType(), call.LocalName + "Result").Serialize(writer, result);
                    writer.WriteEndElement();
                });
                context.Response.StatusCode = 200;
            }
            catch (Exception e)
            {
                Console.WriteLine("fault: " + e.Message);
                answer = Envelope(writer =>
                {
                    writer.WriteStartElement("soap", "Fault", Soap);
                    writer.WriteElementString("faultcode", "soap:Server");
                    writer.WriteElementString("faultstring", e.Message);
                    writer.WriteEndElement();
                });
                context.Response.StatusCode = 500;
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        private static byte[] Envelope(Action<XmlWriter> writeBody)
        {
            MemoryStream stream = new MemoryStream();
            using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings() { Encoding = new UTF8Encoding(false) }))
            {
                writer.WriteStartElement("soap", "Envelope", Soap);
                writer.WriteStartElement("soap", "Body", Soap);
                writeBody(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return stream.ToArray();
        }

        // A missing parameter element is null, as XmlSerializer omits null values.
        private static T Read<T>(XmlElement call, string name)
        {
            XmlElement element = call[name, Tns];
            if (element == null || typeof(T) == typeof(string))
                return (T)(object)(element == null ? null : element.InnerText);
            return (T)SerializerOf(typeof(T), name).Deserialize(new XmlNodeReader(element));
        }

        // The CyraNor types carry no XML namespace, so every element gets the proxy's one.
        private static XmlSerializer SerializerOf(Type type, string elementName)
        {
            XmlSerializer serializer;
            if (!serializers.TryGetValue(type + " " + elementName, out serializer))
                serializers[type + " " + elementName] = serializer = new XmlSerializer(type, null, new Type[0], new XmlRootAttribute(elementName) { Namespace = Tns }, Tns);
            return serializer;
        }
        #endregion
    }
}
