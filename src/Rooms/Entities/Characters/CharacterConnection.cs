/*
 * Holds the database records and connection id that Character reads for one player, and makes sure
 * a vault exists.
 */
using Database;
using Database.Models;

namespace Worker.Rooms.Entities.Characters
{
    public class CharacterConnection
    {
        public readonly DbAccount dbAccount;
        public readonly DbCharacter dbCharacter;
        public readonly DbVault dbVault;
        public readonly DbSkins dbSkins;
        public readonly int connectionId;
        public CharacterConnection(DbAccount newAccount, DbCharacter newCharacter, DbVault newVault, DbSkins newSkins, int newConnectionId)
        {
            dbAccount = newAccount;
            dbCharacter = newCharacter;
            dbVault = newVault;
            dbSkins = newSkins;
            connectionId = newConnectionId;
            // Without a stored vault, an empty one is made in memory for the account and vault
            // creation is requested from the database with a callback that does nothing.
            if (dbVault == null)
            {
                dbVault = new DbVault(dbAccount.id);
                DatabaseContainer.Instance.CreateVault(dbAccount.id, (vault) =>
                {
                });
            }
        }
    }
}
