/*
 * Keeps four lists in memory, loaded once in the constructor from JSON files, and answers each
 * request by calling the callback before the method returns. Each save method replaces or appends
 * the matching record in its list and then rewrites that list's whole file, so the file matches
 * the list after every write. The constructor sets the static Instance, so the container built
 * last is the one other code reaches. Records are looked up by id or accountId with FirstOrDefault
 * or FindIndex, so when two records match, only the first one counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Database.Models;
using Newtonsoft.Json;

namespace Database
{
    /// <summary>
    /// Accounts, characters, vaults and skins kept as JSON files (accounts.json, characters.json,
    /// vaults.json, skins.json) in the folder that the environment variable WORKER_DB names, by
    /// default "db" in the working directory. Callbacks are called once the data is there.
    /// </summary>
    public class DatabaseContainer
    {
        public static DatabaseContainer Instance;

        private readonly string folder;
        private readonly List<DbAccount> accounts;
        private readonly List<DbCharacter> characters;
        private readonly List<DbVault> vaults;
        private readonly List<DbSkins> skins;

        public DatabaseContainer()
        {
            Instance = this;
            folder = Environment.GetEnvironmentVariable("WORKER_DB") ?? "db";
            // A missing file gives an empty list, so a first run starts with no records, and no
            // folder exists until the first save.
            accounts = Load<DbAccount>("accounts");
            characters = Load<DbCharacter>("characters");
            vaults = Load<DbVault>("vaults");
            skins = Load<DbSkins>("skins");
        }

        /// <summary>
        /// The account holding the session, or null when there is none or it is banned.
        /// </summary>
        public void JoinRoom(int session, ushort mapId, Action<DbAccount> callback)
        {
            callback(accounts.FirstOrDefault(a => a.session == session && !a.banned));
        }

        /// <summary>
        /// The account's living characters, in the order they were made.
        /// </summary>
        public void GetChars(int accountId, Action<List<DbCharacter>> callback)
        {
            // Results keep list order, which is load order plus whatever Replace appended later.
            // The list is new, but the DbCharacter objects in it are the stored ones, so changing
            // one changes the in-memory record before any save.
            callback(characters.Where(c => c.accountId == accountId && !c.dead).ToList());
        }

        public void GetVault(int accountId, Action<DbVault> callback)
        {
            // The callback gets null when the account has no vault yet; CreateVault is the method
            // here that adds one.
            callback(vaults.FirstOrDefault(v => v.accountId == accountId));
        }

        public void GetSkins(int accountId, Action<DbSkins> callback)
        {
            callback(skins.FirstOrDefault(s => s.accountId == accountId));
        }

        public void CreateVault(int accountId, Action<DbVault> callback)
        {
            DbVault vault = new DbVault(accountId);
            vaults.Add(vault);
            // vaults.json is rewritten before the callback runs, so the new vault is already on
            // disk when the caller receives it.
            Save("vaults", vaults);
            callback(vault);
        }

        public void SaveAccount(DbAccount account, DbSkins accountSkins, DbVault vault)
        {
            // The passed object itself takes the place of the stored account with the same id, or
            // is appended when none matches; accounts.json is rewritten on every call.
            Replace(accounts, a => a.id == account.id, account);
            Save("accounts", accounts);
            // A null skins or vault argument leaves that list and its file unchanged.
            if (accountSkins != null)
            {
                Replace(skins, s => s.accountId == accountSkins.accountId, accountSkins);
                Save("skins", skins);
            }
            if (vault != null)
            {
                Replace(vaults, v => v.accountId == vault.accountId, vault);
                Save("vaults", vaults);
            }
        }

        public void SaveCharacter(DbCharacter character)
        {
            Replace(characters, c => c.id == character.id, character);
            Save("characters", characters);
        }

        public void KillCharacter(DbCharacter character)
        {
            // The flag is set on the caller's object, which SaveCharacter then stores, so GetChars
            // leaves this character out from then on.
            character.dead = true;
            SaveCharacter(character);
        }

        public void BanAccount(int accountId)
        {
            DbAccount account = accounts.FirstOrDefault(a => a.id == accountId);
            // An id with no account changes nothing and writes no file.
            if (account != null)
            {
                account.banned = true;
                Save("accounts", accounts);
            }
        }

        private static void Replace<T>(List<T> list, Predicate<T> match, T value)
        {
            // The first match is replaced in place and keeps its position. With records [id 1, id
            // 2], a value with id 2 goes to index 1, while a value with id 3 is appended as the
            // third entry.
            int index = list.FindIndex(match);
            if (index >= 0)
            {
                list[index] = value;
            }
            else
            {
                list.Add(value);
            }
        }

        private List<T> Load<T>(string name)
        {
            string path = Path.Combine(folder, name + ".json");
            // The whole file is read and parsed as one JSON array, so invalid JSON makes the
            // constructor throw.
            return File.Exists(path) ? JsonConvert.DeserializeObject<List<T>>(File.ReadAllText(path)) : new List<T>();
        }

        private void Save<T>(string name, List<T> list)
        {
            // Creates the folder on the first save and has no effect once it exists. Each save
            // rewrites the whole file from the full list, never just the changed record.
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, name + ".json"), JsonConvert.SerializeObject(list, Formatting.Indented));
        }
    }
}
