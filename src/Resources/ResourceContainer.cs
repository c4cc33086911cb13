/*
 * Loads the game's tile, item, enemy, class and ability definitions into dictionaries keyed by id
 * when constructed. It makes the container reachable through the static Instance, which DbItem
 * uses to look up an item's data and tier. Each file is read whole and must exist, or construction
 * throws.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Resources.Models;

namespace Resources
{
    /// <summary>
    /// The game data, loaded once from the JSON files in Data next to the assembly.
    /// </summary>
    public class ResourceContainer
    {
        public static ResourceContainer Instance;
        /// <summary>
        /// Passed to every Load, so changing it before construction changes how all the files are
        /// parsed.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings();

        /// <summary>
        /// tiles[0] are floor tiles, tiles[1] wall tiles.
        /// </summary>
        public Dictionary<ushort, TileData>[] tiles;
        public Dictionary<ushort, ItemData> items;
        public Dictionary<ushort, EnemyData> enemies;
        public Dictionary<ushort, ClassData> classes;
        public Dictionary<int, AbilityData> abilities;

        public ResourceContainer()
        {
            // Instance is set before loading, so if a file fails to load it still points at this
            // partly filled container.
            Instance = this;
            tiles = new Dictionary<ushort, TileData>[] { Load<ushort, TileData>("floors"), Load<ushort, TileData>("walls") };
            items = Load<ushort, ItemData>("items");
            enemies = Load<ushort, EnemyData>("enemies");
            classes = Load<ushort, ClassData>("classes");
            abilities = Load<int, AbilityData>("abilities");
        }

        private static Dictionary<TKey, TValue> Load<TKey, TValue>(string name)
        {
            // Resolved against the assembly's folder, not the working directory.
            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Data", name + ".json");
            // JSON object keys are converted to TKey, so a key "12" becomes id 12; a key that is
            // not a number in range makes the load throw.
            return JsonConvert.DeserializeObject<Dictionary<TKey, TValue>>(File.ReadAllText(path), Settings);
        }
    }
}
