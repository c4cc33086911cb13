/*
 * Defines the Archer class's talent tree and its innate ability. The constructor registers the
 * instance under key 1 with GetTalentTree and fills a fixed array of 46 leaves, whose array
 * indices are the numbers other leaves cite. Ability leaves unlock abilities, augment leaves
 * attach an augment id to an ability, and modifier leaves carry a per-rank table of values.
 * GetInnateAbility hands each character a new Dash.
 */
using Resources.Models;
using Worker.Rooms.Entities.Characters.Abilities;
using Worker.Rooms.Entities.Characters.Talents;


namespace Worker.Rooms.Entities.Characters.Classes.Archer {
    public class Archer : Class {
        /// <summary>
        /// Leaves 0, 1, 16 and 17 pass new StatModifierType(), the enum's zero value rather than a
        /// named member, while 2, 5 and 33 use Percent and 32 and 35 use Flat. Leaf 19 is the only
        /// InnateLeaf, for FrostTrap, and leaf 27 augments it by citing index 19.
        /// </summary>
        public Archer() {
            // Key 1 separates this tree from the Warrior's key 3, and registration happens as soon
            // as an Archer is constructed.
            GetTalentTree.Add(1, this);
            // Leaves cite each other by index. An augment leaf's int array lists sibling leaves
            // that list it back, such as 6 and 7 or 12, 13 and 14. Where the augmented ability has
            // its own leaf, the next integer is that leaf's index: 4 for ViperSting, 20 for
            // ExplosiveGrenade, 41 for Multishot. AbilityLeaf 29 likewise cites 26, the
            // HuntersMark leaf. The last augment argument is the id given to the ability's
            // LoadAugment. Moving an entry changes its index and breaks every reference to it.
            talentTree = new TalentTreeLeaf[46];
            //0
            talentTree[0] = new ModifierLeaf(5, 1, 3, new float[] { 6, 7, 8, 9, 10 }, new StatModifierType());
            //1
            talentTree[1] = new ModifierLeaf(5, 1, 16, new float[] { 4, 8, 12, 16, 20 }, new StatModifierType());
            //2
            talentTree[2] = new ModifierLeaf(5, 1, 15, new float[] { 0.08f, 0.16f, 0.24f, 0.32f, 0.4f }, StatModifierType.Percent);
            //3
            talentTree[3] = new AbilityLeaf(1, 5, FrostShot.ID);
            //4
            talentTree[4] = new AbilityLeaf(1, 5, ViperSting.ID);
            //5
            talentTree[5] = new ModifierLeaf(5, 1, 7, new float[] { 0.06f, 0.12f, 0.18f, 0.24f, 0.3f }, StatModifierType.Percent);
            //6
            talentTree[6] = new AugmentLeaf(new int[] { 7 }, 4, 5, 1, ViperSting.ID, 0);
            //7
            talentTree[7] = new AugmentLeaf(new int[] { 6 }, 4, 1, 5, ViperSting.ID, 1);
            //8
            talentTree[8] = new AbilityLeaf(1, 5, NecroticArrow.ID);
            //9
            talentTree[9] = new AugmentLeaf(3,1, 5, FrostShot.ID, 0);
            //10
            talentTree[10] = new AugmentLeaf(8, 1, 5, NecroticArrow.ID, 0);
            //11
            talentTree[11] = new AbilityLeaf(1, 5, EtherealBlast.ID);
            //12
            talentTree[12] = new AugmentLeaf(new int[] { 13, 14 }, 11, 1, 5, EtherealBlast.ID, 0);
            //13
            talentTree[13] = new AugmentLeaf(new int[] { 12, 14 }, 11, 1, 5, EtherealBlast.ID, 1);
            //14
            talentTree[14] = new AugmentLeaf(new int[] { 12, 13 }, 11, 1, 5, EtherealBlast.ID, 2);
            //15 
            talentTree[15] = new AugmentLeaf(5, 1, Dash.ID, 0);
            //16
            talentTree[16] = new ModifierLeaf(5, 1, 13, new float[] { 1, 2, 3, 4, 5 }, new StatModifierType());
            //17
            talentTree[17] = new ModifierLeaf(5, 1, 5, new float[] { 2, 4, 6, 8, 10 }, new StatModifierType());
            //18
            talentTree[18] = new AugmentLeaf(5, 1, Dash.ID, 1);
            //19
            talentTree[19] = new InnateLeaf(1, 3, FrostTrap.ID);
            //20
            talentTree[20] = new AbilityLeaf(1, 5, ExplosiveGrenade.ID);
            //21
            talentTree[21] = new AbilityLeaf(1, 5, TripleTap.ID);
            //22
            talentTree[22] = new AugmentLeaf(new int[] { 23 }, 20, 1, 5, ExplosiveGrenade.ID, 0);
            //23
            talentTree[23] = new AugmentLeaf(new int[] { 22 }, 20, 1, 5, ExplosiveGrenade.ID, 1);
            //24
            talentTree[24] = new AugmentLeaf(new int[] { 25 }, 21, 5, 1, TripleTap.ID, 0);
            //25
            talentTree[25] = new AugmentLeaf(new int[] { 24 }, 21, 5, 1, TripleTap.ID, 1);
            //26
            talentTree[26] = new AbilityLeaf(1, 5, HuntersMark.ID);
            //27
            talentTree[27] = new AugmentLeaf(19, 1, 5, FrostTrap.ID, 0);
            //28
            talentTree[28] = new AugmentLeaf(26, 5, 1, HuntersMark.ID, 0);
            //29
            talentTree[29] = new AbilityLeaf(26, 1, 5, MarkedShot.ID);
            //30
            talentTree[30] = new AugmentLeaf(new int[] { 31 }, 29, 1, 1, MarkedShot.ID, 0);
            //31
            talentTree[31] = new AugmentLeaf(new int[] { 30 }, 29, 1, 1, MarkedShot.ID, 1);
            //32
            talentTree[32] = new ModifierLeaf(5, 1, 2, new float[] { 2, 4, 6, 8, 10 }, StatModifierType.Flat);
            //33
            talentTree[33] = new ModifierLeaf(5, 1, 9, new float[] { 0.02f, 0.04f, 0.06f, 0.08f, 0.1f }, StatModifierType.Percent);
            //34
            talentTree[34] = new AugmentLeaf(5, 1, SHOOT, 0);
            //35
            talentTree[35] = new ModifierLeaf(5, 1, 14, new float[] { 1, 2, 3, 4, 5 }, StatModifierType.Flat);
            //36
            talentTree[36] = new AbilityLeaf(1, 5, SniperShot.ID);
            //37
            talentTree[37] = new AbilityLeaf(1, 5, Disengage.ID);
            //38
            talentTree[38] = new AugmentLeaf(new int[] { 39 }, 36, 1, 5, SniperShot.ID, 0);
            //39
            talentTree[39] = new AugmentLeaf(new int[] { 38 }, 36, 1, 5, SniperShot.ID, 1);
            //40
            talentTree[40] = new AugmentLeaf(37, 5, 1, Disengage.ID, 0);
            //41
            talentTree[41] = new AbilityLeaf(1, 5, Multishot.ID);
            //42
            talentTree[42] = new AugmentLeaf(new int[] { 43 }, 41, 1, 5, Multishot.ID, 0);
            //43
            talentTree[43] = new AugmentLeaf(new int[] { 42 }, 41, 1, 5, Multishot.ID, 1);
            //44
            talentTree[44] = new AugmentLeaf(new int[] { 45 }, 41, 1, 5, Multishot.ID, 2);
            //45
            talentTree[45] = new AugmentLeaf(new int[] { 44 }, 41, 1, 5, Multishot.ID, 3);
        }
        /// <summary>
        /// Returns a new Dash on each call, so each character keeps its own augments list and
        /// cooldown end time.
        /// </summary>
        public override Abilities.Ability GetInnateAbility(Character master) {
            return new Abilities.Dash(master);
        }
    }
}
