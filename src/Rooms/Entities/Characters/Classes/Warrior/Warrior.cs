/*
 * Defines the Warrior class's talent tree and innate ability in the same layout as the Archer.
 * Construction registers the instance under key 3 with GetTalentTree and fills 49 indexed leaves
 * of ability, augment and modifier kinds. The tree has no InnateLeaf, and no leaf targets the
 * Armored ability that GetInnateAbility returns. Augments go to the unlocked abilities and to
 * SHOOT.
 */
using Worker.Rooms.Entities.Characters.Abilities;
using Worker.Rooms.Entities.Characters.Talents;

namespace Worker.Rooms.Entities.Characters.Classes.Warrior {
    public class Warrior : Class {
        public Warrior() {
            // Key 3 keeps this tree apart from the Archer's key 1.
            GetTalentTree.Add(3, this);
            // Augment leaves cite their ability's leaf by index, such as 4 for Cleave, 8 for
            // GuardiansShout and 46 for Whirlwind. They list siblings that list them back, in
            // pairs such as 6 and 7 and in triples at 21 to 23, 26 to 28 and 30 to 32. Leaf 13
            // augments GuardiansShout with id 2 and has no sibling list. SHOOT takes augment ids
            // 1, 2 and 3 from leaves 1, 2 and 36. Whirlwind's augments 47 and 48 pass 1, 1 where
            // most augment leaves pass 1, 5.
            talentTree = new TalentTreeLeaf[49];
            //0
            talentTree[0] = new ModifierLeaf(5, 1, 7, new float[] { 0.12f, 0.14f, 0.16f, 0.18f, 0.2f }, Resources.Models.StatModifierType.Percent);
            //1
            talentTree[1] = new AugmentLeaf(5, 1, SHOOT, 1);
            //2
            talentTree[2] = new AugmentLeaf(5, 1, SHOOT, 2);
            //3
            talentTree[3] = new ModifierLeaf(5, 1, 16, new float[] { 4, 8, 12, 16, 20 }, new Resources.Models.StatModifierType());
            //4
            talentTree[4] = new AbilityLeaf(1, 5, Cleave.ID);
            //5
            talentTree[5] = new AbilityLeaf(1, 5, Rend.ID);
            //6
            talentTree[6] = new AugmentLeaf(new int[] { 7 }, 4, 1, 5, Cleave.ID, 0);
            //7
            talentTree[7] = new AugmentLeaf(new int[] {6}, 4, 1, 5, Cleave.ID, 1);
            //8
            talentTree[8] = new AbilityLeaf(1, 5, GuardiansShout.ID);
            //9
            talentTree[9] = new AugmentLeaf(new int[] { 10 }, 5, 1, 5, Rend.ID, 0);
            //10
            talentTree[10] = new AugmentLeaf(new int[] { 9 }, 5, 1, 5, Rend.ID, 1);
            //11
            talentTree[11] = new AugmentLeaf(new int[] { 12 }, 8, 1, 5, GuardiansShout.ID, 0);
            //12
            talentTree[12] = new AugmentLeaf(new int[] {11}, 8, 1, 5, GuardiansShout.ID, 1);
            //13
            talentTree[13] = new AugmentLeaf(8, 5, 1, GuardiansShout.ID, 2);
            //14
            talentTree[14] = new AbilityLeaf(1, 5, IntimidatingRoar.ID);
            //15
            talentTree[15] = new AugmentLeaf(14, 1, 5, IntimidatingRoar.ID, 0);
            //16
            talentTree[16] = new ModifierLeaf(5, 1, 10, new float[] { 7, 14, 21, 28, 35 }, new Resources.Models.StatModifierType());
            //17
            talentTree[17] = new ModifierLeaf(5, 1, 11, new float[] { 0.04f, 0.05f, 0.06f, 0.07f, 0.08f }, Resources.Models.StatModifierType.Percent);
            //18
            talentTree[18] = new ModifierLeaf(5, 1, 8, new float[] { 0.03f, 0.04f, 0.05f, 0.06f, 0.07f }, Resources.Models.StatModifierType.Percent);
            //19
            talentTree[19] = new ModifierLeaf(5, 1, 12, new float[] { 0.03f, 0.04f, 0.05f, 0.06f, 0.07f }, Resources.Models.StatModifierType.Percent);
            //20
            talentTree[20] = new AbilityLeaf(1, 5, ParriedCounterattack.ID);
            //21
            talentTree[21] = new AugmentLeaf(new int[] { 22, 23 }, 20, 1, 5, ParriedCounterattack.ID, 0);
            //22
            talentTree[22] = new AugmentLeaf(new int[] { 21, 23 }, 20, 1, 5, ParriedCounterattack.ID, 1);
            //23
            talentTree[23] = new AugmentLeaf(new int[] { 21, 22 }, 20, 1, 5, ParriedCounterattack.ID, 2);
            //24
            talentTree[24] = new ModifierLeaf(1, 5, 6, new float[] { 20 }, new Resources.Models.StatModifierType());
            //25
            talentTree[25] = new AbilityLeaf(1, 5, ShieldQuake.ID);
            //26
            talentTree[26] = new AugmentLeaf(new int[] { 27, 28 }, 25, 1, 5, ShieldQuake.ID, 0);
            //27
            talentTree[27] = new AugmentLeaf(new int[] { 26, 28 }, 25, 1, 5, ShieldQuake.ID, 1);
            //28
            talentTree[28] = new AugmentLeaf(new int[] { 26, 27 }, 25, 1, 5, ShieldQuake.ID, 2);
            //29
            talentTree[29] = new AbilityLeaf(1, 5, ShieldSlam.ID);
            //30
            talentTree[30] = new AugmentLeaf(new int[] { 31, 32 }, 29, 1, 5, ShieldSlam.ID, 0);
            //31
            talentTree[31] = new AugmentLeaf(new int[] { 30, 32 }, 29, 1, 5, ShieldSlam.ID, 1);
            //32
            talentTree[32] = new AugmentLeaf(new int[] { 30, 31 }, 29, 1, 5, ShieldSlam.ID, 2);
            //33
            talentTree[33] = new ModifierLeaf(5, 1, 4, new float[] { 3, 4, 5, 6, 7 }, new Resources.Models.StatModifierType());
            //34
            talentTree[34] = new ModifierLeaf(5, 1, 5, new float[] { 3, 4, 5, 6, 7 }, new Resources.Models.StatModifierType());
            //35
            talentTree[35] = new ModifierLeaf(5, 1, 14, new float[] { 0.02f, 0.04f, 0.06f, 0.08f, 0.1f }, Resources.Models.StatModifierType.Percent);
            //36
            talentTree[36] = new AugmentLeaf(5, 1, SHOOT, 3);
            //37
            talentTree[37] = new AbilityLeaf(1, 5, Bloodlust.ID);
            //38
            talentTree[38] = new AbilityLeaf(1, 5, Frenzy.ID);
            //39
            talentTree[39] = new AugmentLeaf(new int[] { 40 }, 37, 1, 5, Bloodlust.ID, 0);
            //40
            talentTree[40] = new AugmentLeaf(new int[] { 39 }, 37, 1, 5, Bloodlust.ID, 1);
            //41
            talentTree[41] = new AbilityLeaf(1, 5, FuriousCharge.ID);
            //42
            talentTree[42] = new AugmentLeaf(new int[] { 43 }, 38, 1, 5, Frenzy.ID, 0);
            //43
            talentTree[43] = new AugmentLeaf(new int[] { 42 }, 38, 1, 5, Frenzy.ID, 1);
            //44
            talentTree[44] = new AugmentLeaf(new int[] { 45 }, 41, 1, 5, FuriousCharge.ID, 0);
            //45
            talentTree[45] = new AugmentLeaf(new int[] { 44 }, 41, 1, 5, FuriousCharge.ID, 1);
            //46
            talentTree[46] = new AbilityLeaf(1, 5, Whirlwind.ID);
            //47
            talentTree[47] = new AugmentLeaf(new int[] { 48 }, 46, 1, 1, Whirlwind.ID, 0);
            //48
            talentTree[48] = new AugmentLeaf(new int[] { 47 }, 46, 1, 1, Whirlwind.ID, 1);
        }
        /// <summary>
        /// Returns a fresh Armored for each character, so Ability fields such as augments and
        /// endTime are never shared between characters.
        /// </summary>
        public override Abilities.Ability GetInnateAbility(Character master) {
            // Every modifier leaf passes as many values as its first argument: five each, except
            // leaf 24 with the single value 20. Leaves 3, 16, 24, 33 and 34 use new
            // StatModifierType(), the enum's zero value, and the rest use Percent.
            return new Abilities.Armored(master);
        }
    }
}
