using CommandLine;
using Database;
using Resources;
using Shared.Rooms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Worker.Rooms.Entities.Characters;
using Worker.Rooms.Entities.Characters.Abilities;
using Worker.Rooms.Entities.Characters.Classes;
using Worker.Rooms.Entities.Characters.Events;
using Worker.Rooms.Entities.Enemies.Behaviors;

namespace Worker
{
    /// <summary>
    /// Process entry point. It loads resources and the database, registers every Class,
    /// EnemyBehavior, Event and Ability subtype by reflection, then hands control to
    /// ConnectionManager.
    /// </summary>
    public class Program
    {
        public static Dictionary<int, Func<Character, Ability>> LoadAbility;
        public static void Main(string[] args)
        {
            new ResourceContainer();
            new DatabaseContainer();

            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

            LoadData();

            // Parser failures skip the lambda, so no room is started and Main returns.
            Parser.Default.ParseArguments<RoomArgs>(args).WithParsed(roomArgs =>
            {
                Console.WriteLine("Starting " + roomArgs.mapId);
                new ConnectionManager(roomArgs);
            });
        }

        /// <summary>
        /// Saves every player before writing the crash log. The log goes to crash_log.txt, or the
        /// first free crash_log1.txt, crash_log2.txt and so on, so earlier logs are never
        /// overwritten.
        /// </summary>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            foreach (Character c in ConnectionManager.Instance.room.characters.Values)
            {
                ConnectionManager.Instance.Disconnect(c.connection.connectionId, true);
            }

            string prefix = "crash_log";
            int i = 1;
            string path = Environment.CurrentDirectory + "/" + prefix + ".txt";
            string text = e.ExceptionObject.ToString();
            while (File.Exists(path))
            {
                path = Environment.CurrentDirectory + "/" + prefix + i + ".txt";
                i++;
            }
            using (StreamWriter writer = File.CreateText(path))
            {
                writer.WriteLine(text);
            }
        }

        public static void LoadData()
        {
            Console.WriteLine("Loading class data...");
            foreach (var myType in Assembly.GetAssembly(typeof(Class)).
                GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(Class))))
            {
                // Each instance is created only for its constructor's side effects; the object
                // itself is discarded.
                Activator.CreateInstance(myType);
            }

            Console.WriteLine("Loading enemy behaviors...");
            foreach (var myType in Assembly.GetAssembly(typeof(EnemyBehavior)).
                GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(EnemyBehavior))))
            {
                Activator.CreateInstance(myType);
            }

            Console.WriteLine("Loading events...");
            foreach (var myType in Assembly.GetAssembly(typeof(Event)).
                GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(Event))))
            {
                Activator.CreateInstance(myType);
            }

            Console.WriteLine("Loading abilities...");
            LoadAbility = new Dictionary<int, Func<Character, Ability>>();
            foreach (var myType in Assembly.GetAssembly(typeof(Ability)).
               GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(typeof(Ability))))
            {
                // Every Ability subtype must declare a public static int field named ID, or this
                // line throws.
                int id = (int)myType.GetField("ID", BindingFlags.Static | BindingFlags.Public).GetValue(null);
                // A duplicate ID prints the type name, then Add throws on the line below.
                if (LoadAbility.ContainsKey(id))
                {
                    Console.WriteLine(myType.Name);
                }

                // Each factory takes the owning character and needs a matching single-argument
                // constructor on the ability type.
                LoadAbility.Add(id, (master) => (Ability)Activator.CreateInstance(myType, master));
            }
        }
    }
}
