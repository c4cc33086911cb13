/*
 * Runs the built worker as a separate dotnet process and plays both of its peers. WorkerRun is the
 * master on port 1821: it answers the worker's registration so the room starts. TestClient is a
 * game client on the port the worker registered, which queues every world packet and offers waits
 * that scan from the start, look only past the present, or follow a cursor of unread packets. Each
 * run owns a fresh database copy, passed through WORKER_DB and deleted on Dispose. Every run binds
 * the same master port, so test parallelization is off.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ProtoBuf.Meta;
using Shared.Rooms;
using Telepathy;
using Worker.Packets;
using Worker.Packets.Client;
using Worker.Packets.Server;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Worker.Tests
{
    /// <summary>
    /// A master on 127.0.0.1:1821 and the built worker started as a process against it, on a copy
    /// of the sample database.
    /// </summary>
    public sealed class WorkerRun : IDisposable
    {
        /// <summary>
        /// This fresh Server numbers connections from 1, and the worker is the first to connect,
        /// which is why SendToWorker uses id 1.
        /// </summary>
        public readonly Server master = new Server();
        public readonly Process process;
        public readonly string db;
        /// <summary>
        /// The worker's player port, taken from its RegisterRoomPacket; it stays 0 when the run is
        /// made with answer false.
        /// </summary>
        public int port;
        /// <summary>
        /// Worker stdout and stderr lines are appended from the process's event threads, hence the
        /// lock here and in Output.
        /// </summary>
        private readonly StringBuilder output = new StringBuilder();

        public WorkerRun(string args = "--mapId 1", bool answer = true, Action<string> prepareDb = null)
        {
            // A GUID-named folder keeps each run's database apart, and Dispose deletes it.
            db = Path.Combine(Path.GetTempPath(), "worker-db-" + Guid.NewGuid());
            Directory.CreateDirectory(db);
            foreach (string file in Directory.GetFiles(Path.Combine(RepoRoot(), "stubs", "db")))
            {
                File.Copy(file, Path.Combine(db, Path.GetFileName(file)));
            }
            // prepareDb edits the copy before the worker starts, so the worker sees the edited
            // files.
            prepareDb?.Invoke(db);
            // The master listens before the worker starts, so the worker's registration can reach
            // it.
            master.Start(1821);
            // The command runs from AppContext.BaseDirectory, so Worker.dll must sit in the test
            // output folder.
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "Worker.dll " + args)
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            info.Environment["WORKER_DB"] = db;
            process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            // With answer false the registration is left unanswered, and the test talks to the
            // worker itself through NextFromWorker and SendToWorker.
            if (answer)
            {
                // The first data packet must be the registration, since any other type makes the
                // cast throw; the worker process gets up to 60 s to send it.
                RegisterRoomPacket register = (RegisterRoomPacket)NextFromWorker(60000);
                port = register.port;
                SendToWorker(new ConnectToRoomPacket());
                // The room counts as up once that line is printed, and 300 ms more pass before any
                // join.
                WaitFor(() => Output.Contains("Starting room server..."), 10000);
                Thread.Sleep(300);
            }
        }

        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        public RoomPacket NextFromWorker(int timeout)
        {
            RoomPacket found = null;
            WaitFor(() =>
            {
                // Connected and Disconnected events are dropped, and only the first data message
                // is taken; later ones stay queued for the next call.
                while (master.GetNextMessage(out Message msg))
                {
                    if (msg.eventType == EventType.Data)
                    {
                        found = Utilities.Proto.Deserialize<RoomPacket>(msg.data);
                        return true;
                    }
                }
                return false;
            }, timeout);
            // If no data arrives in time, WaitFor fails the test instead of this returning.
            return found;
        }

        public void SendToWorker(RoomPacket packet)
        {
            master.Send(1, Utilities.Proto.Serialize(packet));
        }

        public TestClient Join(int session, int charIndex = 0)
        {
            TestClient client = new TestClient(port);
            client.Send(new JoinRoomPacket { sessionId = session, charIndex = charIndex });
            // Next takes the first unread WorldInfoPacket and moves the client's cursor past it; a
            // join that gets no answer fails here after 5 s.
            client.info = client.Next<WorldInfoPacket>();
            return client;
        }

        /// <summary>
        /// A join that gets no answer at all, as when the character index is past the list.
        /// </summary>
        public void JoinGetsNothing(int session, int charIndex)
        {
            using (TestClient client = new TestClient(port))
            {
                client.Send(new JoinRoomPacket { sessionId = session, charIndex = charIndex });
                // One second of silence counts as no answer; RoomPackets is called only to pump
                // the queue, and received must then hold no packet of any kind.
                Thread.Sleep(1000);
                client.RoomPackets();
                Assert.Empty(client.received);
            }
        }

        public T ReadDb<T>(string name)
        {
            // The worker may be writing the file just now.
            for (int i = 0; ; i++)
            {
                // Failures with i from 0 to 19 each wait 50 ms, about a second in all; the next
                // failure, with i at 20, is not caught and propagates.
                try
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(File.ReadAllText(Path.Combine(db, name + ".json")));
                }
                catch (Exception) when (i < 20)
                {
                    Thread.Sleep(50);
                }
            }
        }

        public static void WaitFor(Func<bool> condition, int timeout = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The condition is tried before the clock, so one that already holds returns at once
            // even with a zero timeout; otherwise it is polled every 20 ms until the Assert fails
            // with "timed out".
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < timeout, "timed out");
                Thread.Sleep(20);
            }
        }

        public static string RepoRoot()
        {
            string dir = AppContext.BaseDirectory;
            // Walks up from the build folder to the first one holding stubs/db; if none does,
            // GetDirectoryName gives null at the root and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(dir, "stubs", "db")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                // Kill(true) also ends the worker's child processes.
                process.Kill(true);
            }
            process.WaitForExit();
            // The master port and the database folder are freed only after the worker has exited,
            // so the next run can bind 1821 and the files are no longer in use.
            master.Stop();
            Directory.Delete(db, true);
        }
    }

    /// <summary>
    /// The game data and the registrations of Program.LoadData, in this process, once.
    /// </summary>
    public static class InProcess
    {
        /// <summary>
        /// Lazy runs this loader only once, even when called from several threads; the resource
        /// container is built before Program.LoadData runs.
        /// </summary>
        private static readonly Lazy<bool> loaded = new Lazy<bool>(() =>
        {
            new Resources.ResourceContainer();
            Program.LoadData();
            return true;
        });

        public static void Load()
        {
            _ = loaded.Value;
        }
    }

    /// <summary>
    /// A game client on the worker's player port.
    /// </summary>
    public sealed class TestClient : IDisposable
    {
        public readonly Client client = new Client();
        public readonly List<WorldPacket> received = new List<WorldPacket>();
        public WorldInfoPacket info;
        private int read;

        static TestClient()
        {
            // The server packets have no parameterless constructor: the client side builds them
            // without one.
            foreach (Type type in typeof(RoomServerPacket).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(RoomServerPacket))))
            {
                RuntimeTypeModel.Default[type].UseConstructor = false;
            }
        }

        public TestClient(int port)
        {
            client.Connect("127.0.0.1", port);
            // The stub's Connect returns only after connecting or failing, so Connected is already
            // final here.
            Assert.True(client.Connected);
        }

        public void Send(WorldPacket packet)
        {
            client.Send(Utilities.Proto.Serialize(packet));
        }

        public void Send(params WorldClientPacket[] packets)
        {
            // Several client packets go into one ClientMessagePacket, so they reach the worker
            // together.
            Send(new ClientMessagePacket { packets = packets.ToList() });
        }

        /// <summary>
        /// Ability use at client time; the room's clock is the client's here.
        /// </summary>
        public void Use(int ability, Humper.Base.Vector2 move, Humper.Base.Vector2 mouse, long time)
        {
            Send(new InputPacket
            {
                inputs = new[] { Tuple.Create(move, mouse) },
                abilities = new[] { Tuple.Create(ability, time) }
            });
        }

        private void Pump()
        {
            // Only Data events are kept. received only grows, and every query below scans it
            // again.
            while (client.GetNextMessage(out Message msg))
            {
                if (msg.eventType == EventType.Data)
                {
                    received.Add(Utilities.Proto.Deserialize<WorldPacket>(msg.data));
                }
            }
        }

        /// <summary>
        /// All room packets received so far, in order.
        /// </summary>
        public IEnumerable<RoomServerPacket> RoomPackets()
        {
            Pump();
            // Room packets arrive wrapped, several to a ServerMessagePacket; this flattens them in
            // arrival order.
            return received.OfType<ServerMessagePacket>().SelectMany(p => p.packets);
        }

        /// <summary>
        /// The next world packet of that type not read yet.
        /// </summary>
        public T Next<T>(Func<T, bool> match = null, int timeout = 5000) where T : WorldPacket
        {
            T found = null;
            TestWait(() =>
            {
                Pump();
                // read is a cursor shared by every Next call, so packets it passes, matching or
                // not, are never seen by Next again, though RoomPackets still returns them.
                // Returning skips the loop's increment, hence the read++ inside. Example: with
                // received holding an info packet then a tick, Next<WorldInfoPacket> stops at 0
                // and leaves read at 1.
                for (; read < received.Count; read++)
                {
                    if (received[read] is T t && (match == null || match(t)))
                    {
                        found = t;
                        read++;
                        return true;
                    }
                }
                return false;
            }, timeout);
            return found;
        }

        /// <summary>
        /// Waits for a room packet of that type received from now on.
        /// </summary>
        public T Expect<T>(Func<T, bool> match = null, int timeout = 5000) where T : RoomServerPacket
        {
            // Packets are only ever appended, so the count now marks where new ones start.
            int skip = RoomPackets().Count();
            T found = null;
            TestWait(() =>
            {
                found = RoomPackets().Skip(skip).OfType<T>().FirstOrDefault(p => match == null || match(p));
                return found != null;
            }, timeout);
            return found;
        }

        /// <summary>
        /// Waits for a room packet of that type, received before or from now on.
        /// </summary>
        public T WaitFor<T>(Func<T, bool> match, int timeout = 5000) where T : RoomServerPacket
        {
            T found = null;
            TestWait(() =>
            {
                // This also matches packets from before the call, so two calls with the same
                // predicate return the same packet.
                found = RoomPackets().OfType<T>().FirstOrDefault(match);
                return found != null;
            }, timeout);
            return found;
        }

        /// <summary>
        /// Whether a room packet of that type came in the given time.
        /// </summary>
        public bool Gets<T>(Func<T, bool> match = null, int time = 1000) where T : RoomServerPacket
        {
            int skip = RoomPackets().Count();
            // The whole time always passes, even if a match comes early.
            Thread.Sleep(time);
            return RoomPackets().Skip(skip).OfType<T>().Any(p => match == null || match(p));
        }

        private static void TestWait(Func<bool> condition, int timeout)
        {
            WorkerRun.WaitFor(condition, timeout);
        }

        public void Dispose()
        {
            client.Disconnect();
        }
    }
}
