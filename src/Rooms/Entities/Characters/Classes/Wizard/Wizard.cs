using Worker.Rooms.Entities.Characters.Abilities;
using Worker.Rooms.Entities.Characters.Talents;
using Resources.Models;

namespace Worker.Rooms.Entities.Characters.Classes.Wizard
{
    public class Wizard : Class
    {
        /// <summary>
        /// Registers under class type 2; must run before any character of that class is created.
        /// </summary>
        public Wizard() : base()
        {
            GetTalentTree.Add(2, this);

            // Every index from 0 to 47 is assigned below; a null slot would make SetAbilities
            // reject any request naming it.
            talentTree = new TalentTreeLeaf[BRANCH_MAX + 18];
            //Arcane
            /*0*/ talentTree[0] = new AugmentLeaf(5, 1, SHOOT, 4); //Arcane Spell
            /*1*/ talentTree[1] = new ModifierLeaf(5, 1, 14, new float[] { 1.0f, 1.5f, 2.0f, 2.5f, 3.0f }, StatModifierType.FLAT); //Skilled Channeler
            /*2*/ talentTree[2] = new ModifierLeaf(5, 1, 2, new float[] { 4, 5, 6, 7, 8 }, StatModifierType.FLAT); //Intelligent Studies
            /*3*/ talentTree[3] = new AugmentLeaf(5, 1, SHOOT, 5); //Arcane Arbalest
            //Frost
            /*4 */
            talentTree[4] = new AbilityLeaf(1, 5, FrostSpike.ID); //Frozen Spike
            /*5|6|11|12|13|14*/
            talentTree[12] = new AugmentLeaf(new int[] { 13 }, 10, 1, 5, IceBlast.ID, 0); //Ice Blast
            // Leaves 12 and 13 exclude each other and both need 10, which grants Ice Blast.
            talentTree[13] = new AugmentLeaf(new int[] { 12 }, 10, 1, 5, IceBlast.ID, 1); //Ice Blast
            talentTree[11] = new AbilityLeaf(1, 5, EnvelopedInIce.ID); //Enveloped in Ice
            // Requires leaf 11, which grants the ability this augments.
            talentTree[14] = new AugmentLeaf(11, 1, 5, EnvelopedInIce.ID, 0); //Enveloped in Ice
            // Frost Nova is the innate ability, so these augments need no prerequisite leaf.
            talentTree[5] = new AugmentLeaf(new int[] { 6 }, -1, 1, 5, FrostNova.ID, 0); //Frost Nova
            talentTree[6] = new AugmentLeaf(new int[] { 5 }, -1, 1, 5, FrostNova.ID, 1); //Frost Nova
            /*7|8|9*/
            talentTree[7] = new AugmentLeaf(new int[] { 8, 9 }, 4, 1, 5, FrostSpike.ID, 0); //Frozen spike
            talentTree[8] = new AugmentLeaf(new int[] { 7, 9 }, 4, 1, 5, FrostSpike.ID, 1); //Frozen spike
            talentTree[9] = new AugmentLeaf(new int[] { 7, 8 }, 4, 1, 5, FrostSpike.ID, 2); //Frozen spike
            /*10*/
            talentTree[10] = new AbilityLeaf(1, 5, IceBlast.ID); //Ice Blast
            //Elemental
            /*15|16|17|18*/
            talentTree[16] = new AugmentLeaf(new int[] { 17 }, 15, 1, 5, ShardsOfIce.ID, 1); //Shards of Ice
            talentTree[17] = new AugmentLeaf(new int[] { 16 }, 15, 1, 5, ShardsOfIce.ID, 0); //Shards of Ice
            talentTree[18] = new ModifierLeaf(5, 1, 16, new float[] { 2, 4, 6, 8, 10 }, StatModifierType.FLAT); //Magic Barrier
            talentTree[19] = new ModifierLeaf(5, 1, 5, new float[] { 2, 4, 6, 8, 10 }, StatModifierType.FLAT); //Strong Barrier - Renamed to Translation Effects
            // ADDITIVE values are fractions: rank 3 adds 0.05, i.e. 5%.
            talentTree[20] = new ModifierLeaf(5, 1, 7, new float[] { 0.03f, 0.04f, 0.05f, 0.06f, 0.07f }, StatModifierType.ADDITIVE); //Piercing
            // Stat 9 also receives a FLAT bonus from leaf 35, so both leaves stack on one stat.
            talentTree[21] = new ModifierLeaf(5, 1, 9, new float[] { 0.02f, 0.04f, 0.06f, 0.08f, 0.1f }, StatModifierType.ADDITIVE); //Body of Energy
            /*15*/
            talentTree[15] = new AbilityLeaf(1, 5, ShardsOfIce.ID); //Shards of Ice
            /*22*/
            talentTree[22] = new InnateLeaf(1, 5, ArcaneShield.ID); //Arcane Shield
            //Fey
            /*23|25|26*/
            talentTree[25] = new AugmentLeaf(new int[] { 26 }, 23,1,5, ArcaneBomb.ID, 0); //Arcane Bomb
            talentTree[26] = new AugmentLeaf(new int[] { 25 }, 23, 1, 5, ArcaneBomb.ID, 1); //Arcane Bomb
            talentTree[23] = new AbilityLeaf(1,5, ArcaneBomb.ID); //Arcane Bomb
            /*24|27|28*/
            talentTree[24] = new AbilityLeaf(1, 5, ArcaneBolt.ID); // Arcane Bolt
            talentTree[27] = new AugmentLeaf(new int[] { 28 }, 24, 1, 5, ArcaneBolt.ID, 0); // Arcane Bolt
            talentTree[28] = new AugmentLeaf(new int[] { 27 }, 24, 1, 5, ArcaneBolt.ID, 1); // Arcane Bolt
            /*29|30|31*/
            talentTree[29] = new AbilityLeaf(1, 5, RuneOfTheFey.ID); // Rune of the Fey
            talentTree[30] = new AugmentLeaf(new int[] { 31 }, 29, 1, 5, RuneOfTheFey.ID, 0); // Rune of the Fey
            talentTree[31] = new AugmentLeaf(new int[] { 30 }, 29, 1, 5, RuneOfTheFey.ID, 1); // Rune of the Fey
            /*32*/
            talentTree[32] = new AbilityLeaf(1, 5, FeyBarrage.ID); // Fey Barrage
            //Fire
            //33
            talentTree[33] = new ModifierLeaf(5, 1, 1, new float[] { 2, 4, 6, 8, 10 }, StatModifierType.FLAT); // Increased damage - Burning with desire
            //34
            talentTree[34] = new ModifierLeaf(5, 1, 15, new float[] { 20, 25, 30, 35, 40 }, StatModifierType.FLAT); //Increased Cooldown Reduction - Magic Concerto
            //35
            talentTree[35] = new ModifierLeaf(5, 1, 9, new float[] { 10, 15, 20, 25, 30 }, StatModifierType.FLAT); // Accuracy - Focused 
            //36
            talentTree[36] = new AugmentLeaf(1, 5, SHOOT, 6); // Pyroclasm
            //37
            talentTree[37] = new AbilityLeaf(1, 5, Pyroblast.ID); // Pyroblast
            //38
            talentTree[38] = new InnateLeaf(1, 5, FlameNova.ID); // Flame Nova
            /*39|40*/
            talentTree[39] = new AugmentLeaf(new int[] { 40 }, 37, 1, 5, Pyroblast.ID, 0); // Pyroblast
            talentTree[40] = new AugmentLeaf(new int[] { 39 }, 37, 1, 5, Pyroblast.ID, 1); // Pyroblast
            //41
            talentTree[41] = new AbilityLeaf(1, 5, Flare.ID); // Flare
            //42
            talentTree[42] = new AbilityLeaf(1, 5, Scorch.ID); // Scorch
            /*43|44*/
            talentTree[43] = new AugmentLeaf(new int[] { 44 }, 41, 1, 5, Flare.ID, 0); // Flare
            talentTree[44] = new AugmentLeaf(new int[] { 43 }, 41, 1, 5, Flare.ID, 1); // Flare
            /*45|46*/
            talentTree[45] = new AugmentLeaf(new int[] { 46 }, 42, 1, 5, Scorch.ID, 0);
            talentTree[46] = new AugmentLeaf(new int[] { 45 }, 42, 1, 5, Scorch.ID, 1);
            //47
            talentTree[47] = new AbilityLeaf(1, 5, FlameBurst.ID); // Flame Burst
        }

        /// <summary>
        /// Returns the wizards innate ability, Frost Nova
        /// </summary>
        public override Ability GetInnateAbility(Character master)
        {
            return new FrostNova(master);
        }
    }
}
