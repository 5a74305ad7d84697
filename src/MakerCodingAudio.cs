/*
 * Wraps one audio phrase as a single playable step. The constructor stores the phrase and at once
 * looks up its length in the static DurationForAudioPhrase table. GetCommands turns the same
 * phrase into a one-word ushort command by OR-ing its enum value with 12288. Both the phrase and
 * its duration are assigned only in the constructor, so they stay paired for the object's whole
 * life. GetCommands also appends a readable form of the command to the static
 * MakerSequenceQueue.debugCommandList on every call, so all instances write to that one shared
 * list. The length table is a plain switch keyed by enum member, and it falls back to 1.0 for any
 * phrase it does not list.
 */
using System.Collections.Generic;

public class MakerCodingAudio
{
    public MakerCodingAudioCategory audioCategory { get; private set; }

    /// <summary>
    /// The phrase this step plays. Its private setter is called only from the constructor, so it
    /// cannot drift apart from duration after construction.
    /// </summary>
    public MakerAudioPhrase audioPhrase { get; private set; }
    /// <summary>
    /// Cached result of DurationForAudioPhrase for audioPhrase, computed once so that readers pay
    /// no switch lookup. It is in the same units as the table, e.g. 0.449 for
    /// eP0_001_BLE_Connected.
    /// </summary>
    public float duration { get; private set; }

    private List<MakerAudioPhrase> possiblePhrases;

    /// <summary>
    /// Takes the phrase as given, with no validation. An integer cast to MakerAudioPhrase that
    /// matches no case still constructs, and its duration becomes the table's 1.0 fallback.
    /// </summary>
    public MakerCodingAudio(MakerAudioPhrase audioPhrase)
    {
        this.audioPhrase = audioPhrase;
        // Passes the parameter rather than the property to the lookup, so the result does not
        // depend on the assignment above having run first.
        this.duration = DurationForAudioPhrase(audioPhrase);
    }

    /// <summary>
    /// Builds a new one-element array on every call, so a caller may change the returned array
    /// without affecting later calls. Each call also logs one entry to the shared debug list, so
    /// calling it twice for the same step records the command twice.
    /// </summary>
    public ushort[] GetCommands()
    {
        ushort[] commands = new ushort[1];
        // Logs a readable form of the command before building it. The enum is cast to int, so the
        // text shows its number; a phrase whose value is 100 adds
        // ((int)MakerHighLevelCommand.HL_PLAY_LIST | 100). The list is static on
        // MakerSequenceQueue, so entries from every MakerCodingAudio instance pile up in one
        // place, in call order.
        MakerSequenceQueue.debugCommandList.Add("((int)MakerHighLevelCommand.HL_PLAY_LIST | " + (int)audioPhrase + ")");
        // 12288 is 0x3000, which sets bits 12 and 13. OR-ing keeps the phrase value in the low
        // bits, so 100 gives 12388 (0x3064). A value of 4096 or more overlaps those bits (4096 |
        // 12288 stays 12288). In the default unchecked context the ushort cast keeps only the low
        // 16 bits, so anything above 65535 is truncated rather than rejected.
        commands[0] = (ushort)(12288 | (int)audioPhrase);
        return commands;
    }

    /// <summary>
    /// Maps each listed phrase to a fixed length through a switch on the enum. It is static and has
    /// no side effects, so it can be called without an instance. C# rejects duplicate case labels,
    /// so each phrase has at most one entry, and the order of the cases does not change any result.
    /// Any phrase without a case, including an out-of-range integer cast to the enum, returns the
    /// default 1.0.
    /// </summary>
    public static float DurationForAudioPhrase(MakerAudioPhrase audioPhrase)
    {
        // Cases are grouped by the prefixes eP0 to eP4. Within P1 to P4 they follow the same
        // numbered categories, so a phrase's counterpart in another tier can be found by its
        // number: eP1_118, eP2_118, eP3_118 and eP4_118 are each the first happy phrase of their
        // tier.
        switch (audioPhrase)
        {
            // The seven eP0 entries carry no size suffix and span 0.157 (MenuDial) to 1.815
            // (TutorialComplete). MenuDial is the second shortest value in the whole table; only
            // ResponceBark_Small2 at 0.148 is shorter.
            case MakerAudioPhrase.eP0_001_BLE_Connected:
                {
                    return 0.449f;
                }
            case MakerAudioPhrase.eP0_002_MenuButton:
                {
                    return 0.281f;
                }
            case MakerAudioPhrase.eP0_003_MenuDial:
                {
                    return 0.157f;
                }
            case MakerAudioPhrase.eP0_004_MenuDing:
                {
                    return 0.788f;
                }
            case MakerAudioPhrase.eP0_005_NoEars:
                {
                    return 0.459f;
                }
            case MakerAudioPhrase.eP0_006_AttachEar:
                {
                    return 0.598f;
                }
            case MakerAudioPhrase.eP0_007_TutorialComplete:
                {
                    return 1.815f;
                }
            // The five small attach and detach cues all stay below 0.41, from 0.209 for Ear_Detach
            // to 0.403 for Face_Attach. That keeps them well short of the emotional phrases that
            // follow.
            case MakerAudioPhrase.eP1_100_Face_Attach_Small:
                {
                    return 0.403f;
                }
            case MakerAudioPhrase.eP1_101_Ear_Attach_Small:
                {
                    return 0.367f;
                }
            case MakerAudioPhrase.eP1_102_Ear_Detach_Small:
                {
                    return 0.209f;
                }
            case MakerAudioPhrase.eP1_103_Tail_Attach_Small:
                {
                    return 0.354f;
                }
            case MakerAudioPhrase.eP1_104_Tail_Detach_Small:
                {
                    return 0.341f;
                }
            // The pairing phrase varies widely between tiers: 1.385 here, 1.007 for Medium, 3.926
            // for Big and 2.81 for Robot. Code that waits on duration therefore pauses for a
            // different time in each tier.
            case MakerAudioPhrase.eP1_105_BLE_Pair_Small:
                {
                    return 1.385f;
                }
            // The eight small wakeup phrases range from 1.185 (Small1) to 2.903 (Small6). Anything
            // that picks one of them at random must allow for that spread rather than a single
            // fixed wait.
            case MakerAudioPhrase.eP1_106_Wakeup_Small1:
                {
                    return 1.185f;
                }
            case MakerAudioPhrase.eP1_107_Wakeup_Small2:
                {
                    return 2.462f;
                }
            case MakerAudioPhrase.eP1_108_Wakeup_Small3:
                {
                    return 1.707f;
                }
            case MakerAudioPhrase.eP1_109_Wakeup_Small4:
                {
                    return 1.273f;
                }
            case MakerAudioPhrase.eP1_110_Wakeup_Small5:
                {
                    return 1.83f;
                }
            case MakerAudioPhrase.eP1_111_Wakeup_Small6:
                {
                    return 2.903f;
                }
            case MakerAudioPhrase.eP1_112_Wakeup_Small7:
                {
                    return 1.423f;
                }
            case MakerAudioPhrase.eP1_113_Wakeup_Small8:
                {
                    return 2.52f;
                }
            // The four small sleepy phrases, 2.922 to 4.06, are among the longest in P1. Within P1
            // only Music_Small2 at 5.007 is longer than Sleepy_Small2.
            case MakerAudioPhrase.eP1_114_Sleepy_Small1:
                {
                    return 2.922f;
                }
            case MakerAudioPhrase.eP1_115_Sleepy_Small2:
                {
                    return 4.06f;
                }
            case MakerAudioPhrase.eP1_116_Sleepy_Small3:
                {
                    return 3.596f;
                }
            case MakerAudioPhrase.eP1_117_Sleepy_Small4:
                {
                    return 3.363f;
                }
            // The twelve small happy phrases span 0.274 (Small9) to 2.566 (Small8). Entries 1, 3,
            // 5, 7 and 9 are all under 0.5, while every even-numbered entry is above 1.1, so
            // picking them in turn gives alternating short and long gaps.
            case MakerAudioPhrase.eP1_118_Happy_Small1:
                {
                    return 0.307f;
                }
            case MakerAudioPhrase.eP1_119_Happy_Small2:
                {
                    return 1.138f;
                }
            case MakerAudioPhrase.eP1_120_Happy_Small3:
                {
                    return 0.278f;
                }
            case MakerAudioPhrase.eP1_121_Happy_Small4:
                {
                    return 1.426f;
                }
            case MakerAudioPhrase.eP1_122_Happy_Small5:
                {
                    return 0.494f;
                }
            case MakerAudioPhrase.eP1_123_Happy_Small6:
                {
                    return 1.552f;
                }
            case MakerAudioPhrase.eP1_124_Happy_Small7:
                {
                    return 0.427f;
                }
            case MakerAudioPhrase.eP1_125_Happy_Small8:
                {
                    return 2.566f;
                }
            case MakerAudioPhrase.eP1_126_Happy_Small9:
                {
                    return 0.274f;
                }
            case MakerAudioPhrase.eP1_127_Happy_Small10:
                {
                    return 1.341f;
                }
            case MakerAudioPhrase.eP1_128_Happy_Small11:
                {
                    return 0.965f;
                }
            case MakerAudioPhrase.eP1_129_Happy_Small12:
                {
                    return 1.704f;
                }
            // The small sneezes run from 0.644 to 1.852, with Small3 (1.086) dipping below Small2
            // (1.265). The value 0.644 appears again as Sneeze_Medium3.
            case MakerAudioPhrase.eP1_130_Sneeze_Small1:
                {
                    return 0.644f;
                }
            case MakerAudioPhrase.eP1_131_Sneeze_Small2:
                {
                    return 1.265f;
                }
            case MakerAudioPhrase.eP1_132_Sneeze_Small3:
                {
                    return 1.086f;
                }
            case MakerAudioPhrase.eP1_133_Sneeze_Small4:
                {
                    return 1.852f;
                }
            // The small annoyed phrases run from 0.67 to 2.034, so Small2 lasts about three times
            // as long as Small4.
            case MakerAudioPhrase.eP1_134_Annoyed_Small1:
                {
                    return 1.272f;
                }
            case MakerAudioPhrase.eP1_135_Annoyed_Small2:
                {
                    return 2.034f;
                }
            case MakerAudioPhrase.eP1_136_Annoyed_Small3:
                {
                    return 1.193f;
                }
            case MakerAudioPhrase.eP1_137_Annoyed_Small4:
                {
                    return 0.67f;
                }
            // The small sad phrases lie between 1.089 (Small3) and 2.72 (Small4).
            case MakerAudioPhrase.eP1_138_Sad_Small1:
                {
                    return 1.816f;
                }
            case MakerAudioPhrase.eP1_139_Sad_Small2:
                {
                    return 1.734f;
                }
            case MakerAudioPhrase.eP1_140_Sad_Small3:
                {
                    return 1.089f;
                }
            case MakerAudioPhrase.eP1_141_Sad_Small4:
                {
                    return 2.72f;
                }
            // The small grumpy phrases run from 0.566 (Small1) to 1.841 (Small2). Each of them is
            // shorter than its Medium counterpart with the same number.
            case MakerAudioPhrase.eP1_142_Grumpy_Small1:
                {
                    return 0.566f;
                }
            case MakerAudioPhrase.eP1_143_Grumpy_Small2:
                {
                    return 1.841f;
                }
            case MakerAudioPhrase.eP1_144_Grumpy_Small3:
                {
                    return 1.134f;
                }
            case MakerAudioPhrase.eP1_145_Grumpy_Small4:
                {
                    return 1.075f;
                }
            // In this tier panting and licking come as pairs of near-equal length: 2.079 and
            // 2.069, then 1.814 and 1.999.
            case MakerAudioPhrase.eP1_146_Panting_Small1:
                {
                    return 2.079f;
                }
            case MakerAudioPhrase.eP1_147_Panting_Small2:
                {
                    return 2.069f;
                }
            case MakerAudioPhrase.eP1_148_Licking_Small1:
                {
                    return 1.814f;
                }
            case MakerAudioPhrase.eP1_149_Licking_Small2:
                {
                    return 1.999f;
                }
            // Only Small1 (1.229) falls below 2.0; the other seven small excited phrases lie
            // between 2.155 and 2.894.
            case MakerAudioPhrase.eP1_150_ExcitedHappy_Small1:
                {
                    return 1.229f;
                }
            case MakerAudioPhrase.eP1_151_ExcitedHappy_Small2:
                {
                    return 2.439f;
                }
            case MakerAudioPhrase.eP1_152_ExcitedHappy_Small3:
                {
                    return 2.155f;
                }
            case MakerAudioPhrase.eP1_153_ExcitedHappy_Small4:
                {
                    return 2.49f;
                }
            case MakerAudioPhrase.eP1_154_ExcitedHappy_Small5:
                {
                    return 2.633f;
                }
            case MakerAudioPhrase.eP1_155_ExcitedHappy_Small6:
                {
                    return 2.371f;
                }
            case MakerAudioPhrase.eP1_156_ExcitedHappy_Small7:
                {
                    return 2.894f;
                }
            case MakerAudioPhrase.eP1_157_ExcitedHappy_Small8:
                {
                    return 2.416f;
                }
            // The small hyper phrases stay close together, 1.692 to 2.307, unlike the Medium set,
            // which climbs to 4.058.
            case MakerAudioPhrase.eP1_158_Hyper_Small1:
                {
                    return 1.692f;
                }
            case MakerAudioPhrase.eP1_159_Hyper_Small2:
                {
                    return 2.011f;
                }
            case MakerAudioPhrase.eP1_160_Hyper_Small3:
                {
                    return 2.307f;
                }
            case MakerAudioPhrase.eP1_161_Hyper_Small4:
                {
                    return 1.763f;
                }
            // Both small extreme phrases exceed 3.0 (3.071 and 3.529). In the Medium tier they
            // grow to 3.724 and 4.334, while in Big the first one drops back to 3.515.
            case MakerAudioPhrase.eP1_162_Extreme_Small1:
                {
                    return 3.071f;
                }
            case MakerAudioPhrase.eP1_163_Extreme_Small2:
                {
                    return 3.529f;
                }
            // The eight small content phrases range from 1.953 (Small6) to 3.412 (Small5). Small5
            // and Small8 (3.41) differ by only 0.002.
            case MakerAudioPhrase.eP1_164_Content_Small1:
                {
                    return 2.138f;
                }
            case MakerAudioPhrase.eP1_165_Content_Small2:
                {
                    return 3.183f;
                }
            case MakerAudioPhrase.eP1_166_Content_Small3:
                {
                    return 2.833f;
                }
            case MakerAudioPhrase.eP1_167_Content_Small4:
                {
                    return 2.153f;
                }
            case MakerAudioPhrase.eP1_168_Content_Small5:
                {
                    return 3.412f;
                }
            case MakerAudioPhrase.eP1_169_Content_Small6:
                {
                    return 1.953f;
                }
            case MakerAudioPhrase.eP1_170_Content_Small7:
                {
                    return 2.495f;
                }
            case MakerAudioPhrase.eP1_171_Content_Small8:
                {
                    return 3.41f;
                }
            // The small affection phrases start at the longest, 3.088 for Small1, and reach their
            // shortest at Small7, 1.174.
            case MakerAudioPhrase.eP1_172_Affection_Small1:
                {
                    return 3.088f;
                }
            case MakerAudioPhrase.eP1_173_Affection_Small2:
                {
                    return 2.788f;
                }
            case MakerAudioPhrase.eP1_174_Affection_Small3:
                {
                    return 1.351f;
                }
            case MakerAudioPhrase.eP1_175_Affection_Small4:
                {
                    return 1.792f;
                }
            case MakerAudioPhrase.eP1_176_Affection_Small5:
                {
                    return 2.292f;
                }
            case MakerAudioPhrase.eP1_177_Affection_Small6:
                {
                    return 1.679f;
                }
            case MakerAudioPhrase.eP1_178_Affection_Small7:
                {
                    return 1.174f;
                }
            case MakerAudioPhrase.eP1_179_Affection_Small8:
                {
                    return 1.651f;
                }
            // The seven small whine phrases run from 0.763 (Small4) to 2.039 (Small5).
            case MakerAudioPhrase.eP1_180_Whine_Small1:
                {
                    return 1.454f;
                }
            case MakerAudioPhrase.eP1_181_Whine_Small2:
                {
                    return 1.313f;
                }
            case MakerAudioPhrase.eP1_182_Whine_Small3:
                {
                    return 1.897f;
                }
            case MakerAudioPhrase.eP1_183_Whine_Small4:
                {
                    return 0.763f;
                }
            case MakerAudioPhrase.eP1_184_Whine_Small5:
                {
                    return 2.039f;
                }
            case MakerAudioPhrase.eP1_185_Whine_Small6:
                {
                    return 0.878f;
                }
            case MakerAudioPhrase.eP1_186_Whine_Small7:
                {
                    return 0.894f;
                }
            // The small rev-up phrase at 3.954 is more than twice the Medium one at 1.871, so
            // rev-up length does not grow with size from Small to Medium.
            case MakerAudioPhrase.eP1_187_RevUp_Small:
                {
                    return 3.954f;
                }
            // The three forward fun-howl phrases for Small are 1.858, 2.403 and 2.208. The same
            // numbers 188 to 190 hold tire-screech phrases in the robot tier.
            case MakerAudioPhrase.eP1_188_FunHowl_Small1_Fwd:
                {
                    return 1.858f;
                }
            case MakerAudioPhrase.eP1_189_FunHowl_Small2_Fwd:
                {
                    return 2.403f;
                }
            case MakerAudioPhrase.eP1_190_FunHowl_Small3_Fwd:
                {
                    return 2.208f;
                }
            // The small spin-out phrase sits alone at 1.587, between the howls above and the
            // chase-tail set below.
            case MakerAudioPhrase.eP1_191_SpinOut_Small:
                {
                    return 1.587f;
                }
            // The small chase-tail phrases are 1.724, 3.099 and 2.557. The middle one is the
            // longest of the three.
            case MakerAudioPhrase.eP1_192_ChaseTail_Small1:
                {
                    return 1.724f;
                }
            case MakerAudioPhrase.eP1_193_ChaseTail_Small2:
                {
                    return 3.099f;
                }
            case MakerAudioPhrase.eP1_194_ChaseTail_Small3:
                {
                    return 2.557f;
                }
            // The small surprised phrases run from 0.302 (Small8) to 2.473 (Small4). As in the
            // Medium tier, entry 4 is the longest and entry 8 the shortest.
            case MakerAudioPhrase.eP1_195_Surprised_Small1:
                {
                    return 0.43f;
                }
            case MakerAudioPhrase.eP1_196_Surprised_Small2:
                {
                    return 1.099f;
                }
            case MakerAudioPhrase.eP1_197_Surprised_Small3:
                {
                    return 1.463f;
                }
            case MakerAudioPhrase.eP1_198_Surprised_Small4:
                {
                    return 2.473f;
                }
            case MakerAudioPhrase.eP1_199_Surprised_Small5:
                {
                    return 2.442f;
                }
            case MakerAudioPhrase.eP1_200_Surprised_Small6:
                {
                    return 1.659f;
                }
            case MakerAudioPhrase.eP1_201_Surprised_Small7:
                {
                    return 0.832f;
                }
            case MakerAudioPhrase.eP1_202_Surprised_Small8:
                {
                    return 0.302f;
                }
            // All four small shaken phrases lie between 2.488 and 3.241, with Small1 and Small3
            // only 0.009 apart.
            case MakerAudioPhrase.eP1_203_Shaken_Small1:
                {
                    return 3.232f;
                }
            case MakerAudioPhrase.eP1_204_Shaken_Small2:
                {
                    return 2.488f;
                }
            case MakerAudioPhrase.eP1_205_Shaken_Small3:
                {
                    return 3.241f;
                }
            case MakerAudioPhrase.eP1_206_Shaken_Small4:
                {
                    return 2.674f;
                }
            // The small after-shaken phrases range from 1.544 (Small4) to 2.226 (Small2).
            case MakerAudioPhrase.eP1_207_AfterShaken_Small1:
                {
                    return 1.712f;
                }
            case MakerAudioPhrase.eP1_208_AfterShaken_Small2:
                {
                    return 2.226f;
                }
            case MakerAudioPhrase.eP1_209_AfterShaken_Small3:
                {
                    return 1.893f;
                }
            case MakerAudioPhrase.eP1_210_AfterShaken_Small4:
                {
                    return 1.544f;
                }
            // The two small crazy-laugh phrases, 3.483 and 3.433, are both longer than their
            // Medium counterparts, 2.872 and 2.476.
            case MakerAudioPhrase.eP1_211_CrazyLaugh_Small1:
                {
                    return 3.483f;
                }
            case MakerAudioPhrase.eP1_212_CrazyLaugh_Small2:
                {
                    return 3.433f;
                }
            // The small confused phrases rise from 0.435 to 1.762, except that Small3 (1.367) is
            // slightly below Small2 (1.398).
            case MakerAudioPhrase.eP1_213_Confused_Small1:
                {
                    return 0.435f;
                }
            case MakerAudioPhrase.eP1_214_Confused_Small2:
                {
                    return 1.398f;
                }
            case MakerAudioPhrase.eP1_215_Confused_Small3:
                {
                    return 1.367f;
                }
            case MakerAudioPhrase.eP1_216_Confused_Small4:
                {
                    return 1.762f;
                }
            // The small howl phrases range from 1.66 (Small2) to 3.391 (Small3).
            case MakerAudioPhrase.eP1_217_Howl_Small1:
                {
                    return 2.987f;
                }
            case MakerAudioPhrase.eP1_218_Howl_Small2:
                {
                    return 1.66f;
                }
            case MakerAudioPhrase.eP1_219_Howl_Small3:
                {
                    return 3.391f;
                }
            case MakerAudioPhrase.eP1_220_Howl_Small4:
                {
                    return 2.342f;
                }
            // The small relax phrases lie between 1.679 and 2.374. Relax_Small1 has the same value
            // as Affection_Small6.
            case MakerAudioPhrase.eP1_221_Relax_Small1:
                {
                    return 1.679f;
                }
            case MakerAudioPhrase.eP1_222_Relax_Small2:
                {
                    return 2.374f;
                }
            case MakerAudioPhrase.eP1_223_Relax_Small3:
                {
                    return 2.356f;
                }
            case MakerAudioPhrase.eP1_224_Relax_Small4:
                {
                    return 2.205f;
                }
            // The small lazy phrases lie between 2.179 (Small1) and 3.65 (Small2).
            case MakerAudioPhrase.eP1_225_Lazy_Small1:
                {
                    return 2.179f;
                }
            case MakerAudioPhrase.eP1_226_Lazy_Small2:
                {
                    return 3.65f;
                }
            case MakerAudioPhrase.eP1_227_Lazy_Small3:
                {
                    return 3.116f;
                }
            case MakerAudioPhrase.eP1_228_Lazy_Small4:
                {
                    return 3.33f;
                }
            // The two small EE_Animals entries are 1.912 and 0.921. The Medium pair is in the
            // opposite order, with the second longer.
            case MakerAudioPhrase.eP1_229_EE_Animals_Small1:
                {
                    return 1.912f;
                }
            case MakerAudioPhrase.eP1_230_EE_Animals_Small2:
                {
                    return 0.921f;
                }
            // The eight small walking phrases span 0.87 (Small3) to 3.853 (Small2). In P1 to P3
            // the third walking phrase is the shortest of its eight.
            case MakerAudioPhrase.eP1_231_Walking_Small1:
                {
                    return 1.967f;
                }
            case MakerAudioPhrase.eP1_232_Walking_Small2:
                {
                    return 3.853f;
                }
            case MakerAudioPhrase.eP1_233_Walking_Small3:
                {
                    return 0.87f;
                }
            case MakerAudioPhrase.eP1_234_Walking_Small4:
                {
                    return 3.225f;
                }
            case MakerAudioPhrase.eP1_235_Walking_Small5:
                {
                    return 3.661f;
                }
            case MakerAudioPhrase.eP1_236_Walking_Small6:
                {
                    return 2.057f;
                }
            case MakerAudioPhrase.eP1_237_Walking_Small7:
                {
                    return 1.819f;
                }
            case MakerAudioPhrase.eP1_238_Walking_Small8:
                {
                    return 3.613f;
                }
            // The small ouch phrases are brief, 0.319 to 0.607, and only Small2 passes 0.4.
            case MakerAudioPhrase.eP1_239_Ouch_Small1:
                {
                    return 0.344f;
                }
            case MakerAudioPhrase.eP1_240_Ouch_Small2:
                {
                    return 0.607f;
                }
            case MakerAudioPhrase.eP1_241_Ouch_Small3:
                {
                    return 0.352f;
                }
            case MakerAudioPhrase.eP1_242_Ouch_Small4:
                {
                    return 0.319f;
                }
            // The small one-ear phrases rise steadily: 0.626, 0.706, 0.881.
            case MakerAudioPhrase.eP1_243_OneEar_Small1:
                {
                    return 0.626f;
                }
            case MakerAudioPhrase.eP1_244_OneEar_Small2:
                {
                    return 0.706f;
                }
            case MakerAudioPhrase.eP1_245_OneEar_Small3:
                {
                    return 0.881f;
                }
            // The six small response barks lie between 0.148 and 0.288. Small2 at 0.148 is the
            // shortest value anywhere in the table.
            case MakerAudioPhrase.eP1_246_ResponceBark_Small1:
                {
                    return 0.224f;
                }
            case MakerAudioPhrase.eP1_247_ResponceBark_Small2:
                {
                    return 0.148f;
                }
            case MakerAudioPhrase.eP1_248_ResponceBark_Small3:
                {
                    return 0.278f;
                }
            case MakerAudioPhrase.eP1_249_ResponceBark_Small4:
                {
                    return 0.288f;
                }
            case MakerAudioPhrase.eP1_250_ResponceBark_Small5:
                {
                    return 0.249f;
                }
            case MakerAudioPhrase.eP1_251_ResponceBark_Small6:
                {
                    return 0.248f;
                }
            // The small babble phrases range from 1.294 (Small5) to 2.672 (Small2). Small1 at 2.67
            // differs from Small2 by only 0.002.
            case MakerAudioPhrase.eP1_252_Babble_Small1:
                {
                    return 2.67f;
                }
            case MakerAudioPhrase.eP1_253_Babble_Small2:
                {
                    return 2.672f;
                }
            case MakerAudioPhrase.eP1_254_Babble_Small3:
                {
                    return 2.062f;
                }
            case MakerAudioPhrase.eP1_255_Babble_Small4:
                {
                    return 1.958f;
                }
            case MakerAudioPhrase.eP1_256_Babble_Small5:
                {
                    return 1.294f;
                }
            case MakerAudioPhrase.eP1_257_Babble_Small6:
                {
                    return 2.196f;
                }
            case MakerAudioPhrase.eP1_258_Babble_Small7:
                {
                    return 1.883f;
                }
            case MakerAudioPhrase.eP1_259_Babble_Small8:
                {
                    return 1.96f;
                }
            // The small music phrases range from 1.579 (Small4) to 5.007 (Small2). 5.007 is the
            // longest value in P1.
            case MakerAudioPhrase.eP1_260_Music_Small1:
                {
                    return 2.452f;
                }
            case MakerAudioPhrase.eP1_261_Music_Small2:
                {
                    return 5.007f;
                }
            case MakerAudioPhrase.eP1_262_Music_Small3:
                {
                    return 3.947f;
                }
            case MakerAudioPhrase.eP1_263_Music_Small4:
                {
                    return 1.579f;
                }
            case MakerAudioPhrase.eP1_264_Music_Small5:
                {
                    return 3.048f;
                }
            case MakerAudioPhrase.eP1_265_Music_Small6:
                {
                    return 2.758f;
                }
            case MakerAudioPhrase.eP1_266_Music_Small7:
                {
                    return 2.824f;
                }
            case MakerAudioPhrase.eP1_267_Music_Small8:
                {
                    return 3.142f;
                }
            // The small intro phrases are 2.033, 1.359, 1.894 and 0.565. In P1 to P3 the fourth
            // intro phrase is the shortest of its tier's four: 0.565, 0.334 and 0.307.
            case MakerAudioPhrase.eP1_268_Idle_Intro_Small1:
                {
                    return 2.033f;
                }
            case MakerAudioPhrase.eP1_269_Idle_Intro_Small2:
                {
                    return 1.359f;
                }
            case MakerAudioPhrase.eP1_270_Idle_Intro_Small3:
                {
                    return 1.894f;
                }
            case MakerAudioPhrase.eP1_271_Idle_Intro_Small4:
                {
                    return 0.565f;
                }
            // The explore phrases use two-digit suffixes 01 to 11. The small set spans 0.502
            // (Small10) to 2.497 (Small03).
            case MakerAudioPhrase.eP1_272_Idle_Explore_Small01:
                {
                    return 2.127f;
                }
            case MakerAudioPhrase.eP1_273_Idle_Explore_Small02:
                {
                    return 0.869f;
                }
            case MakerAudioPhrase.eP1_274_Idle_Explore_Small03:
                {
                    return 2.497f;
                }
            case MakerAudioPhrase.eP1_275_Idle_Explore_Small04:
                {
                    return 1.869f;
                }
            case MakerAudioPhrase.eP1_276_Idle_Explore_Small05:
                {
                    return 0.803f;
                }
            case MakerAudioPhrase.eP1_277_Idle_Explore_Small06:
                {
                    return 1.331f;
                }
            case MakerAudioPhrase.eP1_278_Idle_Explore_Small07:
                {
                    return 1.654f;
                }
            case MakerAudioPhrase.eP1_279_Idle_Explore_Small08:
                {
                    return 1.717f;
                }
            case MakerAudioPhrase.eP1_280_Idle_Explore_Small09:
                {
                    return 1.471f;
                }
            case MakerAudioPhrase.eP1_281_Idle_Explore_Small10:
                {
                    return 0.502f;
                }
            case MakerAudioPhrase.eP1_282_Idle_Explore_Small11:
                {
                    return 1.414f;
                }
            // The ten small restless phrases run from 1.157 (Small08) to 2.574 (Small06). Small06
            // and Small07 are only 0.002 apart.
            case MakerAudioPhrase.eP1_283_Idle_Restless_Small01:
                {
                    return 1.202f;
                }
            case MakerAudioPhrase.eP1_284_Idle_Restless_Small02:
                {
                    return 2.251f;
                }
            case MakerAudioPhrase.eP1_285_Idle_Restless_Small03:
                {
                    return 2.155f;
                }
            case MakerAudioPhrase.eP1_286_Idle_Restless_Small04:
                {
                    return 2.164f;
                }
            case MakerAudioPhrase.eP1_287_Idle_Restless_Small05:
                {
                    return 2.002f;
                }
            case MakerAudioPhrase.eP1_288_Idle_Restless_Small06:
                {
                    return 2.574f;
                }
            case MakerAudioPhrase.eP1_289_Idle_Restless_Small07:
                {
                    return 2.572f;
                }
            case MakerAudioPhrase.eP1_290_Idle_Restless_Small08:
                {
                    return 1.157f;
                }
            case MakerAudioPhrase.eP1_291_Idle_Restless_Small09:
                {
                    return 1.615f;
                }
            case MakerAudioPhrase.eP1_292_Idle_Restless_Small10:
                {
                    return 2.207f;
                }
            // All four small hungry phrases exceed 3.0, from 3.099 to 3.682.
            case MakerAudioPhrase.eP1_293_Hungry_Small1:
                {
                    return 3.445f;
                }
            case MakerAudioPhrase.eP1_294_Hungry_Small2:
                {
                    return 3.307f;
                }
            case MakerAudioPhrase.eP1_295_Hungry_Small3:
                {
                    return 3.682f;
                }
            case MakerAudioPhrase.eP1_296_Hungry_Small4:
                {
                    return 3.099f;
                }
            // The small eating phrases range from 1.993 to 2.904. These are the last P1 cases
            // before the Medium tier starts.
            case MakerAudioPhrase.eP1_297_Eating_Small1:
                {
                    return 1.993f;
                }
            case MakerAudioPhrase.eP1_298_Eating_Small2:
                {
                    return 2.727f;
                }
            case MakerAudioPhrase.eP1_299_Eating_Small3:
                {
                    return 2.904f;
                }
            case MakerAudioPhrase.eP1_300_Eating_Small4:
                {
                    return 2.284f;
                }
            // The Medium attach and detach cues lie between 0.302 and 0.552. Ear_Detach_Medium
            // (0.552) is longer than Ear_Attach_Medium (0.418), the opposite of the small tier,
            // where detach is 0.209 and attach 0.367.
            case MakerAudioPhrase.eP2_100_Face_Attach_Medium:
                {
                    return 0.461f;
                }
            case MakerAudioPhrase.eP2_101_Ear_Attach_Medium:
                {
                    return 0.418f;
                }
            case MakerAudioPhrase.eP2_102_Ear_Detach_Medium:
                {
                    return 0.552f;
                }
            case MakerAudioPhrase.eP2_103_Tail_Attach_Medium:
                {
                    return 0.424f;
                }
            case MakerAudioPhrase.eP2_104_Tail_Detach_Medium:
                {
                    return 0.302f;
                }
            // At 1.007 the Medium pairing phrase is the shortest of the four tiers' pairing
            // phrases.
            case MakerAudioPhrase.eP2_105_BLE_Pair_Medium:
                {
                    return 1.007f;
                }
            // The Medium wakeup phrases range from 0.987 (Medium7) to 2.452 (Medium8).
            case MakerAudioPhrase.eP2_106_Wakeup_Medium1:
                {
                    return 1.213f;
                }
            case MakerAudioPhrase.eP2_107_Wakeup_Medium2:
                {
                    return 2.091f;
                }
            case MakerAudioPhrase.eP2_108_Wakeup_Medium3:
                {
                    return 1.777f;
                }
            case MakerAudioPhrase.eP2_109_Wakeup_Medium4:
                {
                    return 2.177f;
                }
            case MakerAudioPhrase.eP2_110_Wakeup_Medium5:
                {
                    return 1.381f;
                }
            case MakerAudioPhrase.eP2_111_Wakeup_Medium6:
                {
                    return 2.406f;
                }
            case MakerAudioPhrase.eP2_112_Wakeup_Medium7:
                {
                    return 0.987f;
                }
            case MakerAudioPhrase.eP2_113_Wakeup_Medium8:
                {
                    return 2.452f;
                }
            // Sleepy_Medium1 has exactly the value of Sleepy_Small1, 2.922. The Medium set spans
            // 2.896 to 4.115.
            case MakerAudioPhrase.eP2_114_Sleepy_Medium1:
                {
                    return 2.922f;
                }
            case MakerAudioPhrase.eP2_115_Sleepy_Medium2:
                {
                    return 4.115f;
                }
            case MakerAudioPhrase.eP2_116_Sleepy_Medium3:
                {
                    return 2.896f;
                }
            case MakerAudioPhrase.eP2_117_Sleepy_Medium4:
                {
                    return 3.771f;
                }
            // The Medium happy phrases range from 0.24 (Medium7), the shortest value in P2, to
            // 1.688 (Medium6). Odd entries stay under 0.75 and even ones above 1.2. Happy_Medium4
            // repeats Happy_Small4's 1.426.
            case MakerAudioPhrase.eP2_118_Happy_Medium1:
                {
                    return 0.742f;
                }
            case MakerAudioPhrase.eP2_119_Happy_Medium2:
                {
                    return 1.465f;
                }
            case MakerAudioPhrase.eP2_120_Happy_Medium3:
                {
                    return 0.391f;
                }
            case MakerAudioPhrase.eP2_121_Happy_Medium4:
                {
                    return 1.426f;
                }
            case MakerAudioPhrase.eP2_122_Happy_Medium5:
                {
                    return 0.465f;
                }
            case MakerAudioPhrase.eP2_123_Happy_Medium6:
                {
                    return 1.688f;
                }
            case MakerAudioPhrase.eP2_124_Happy_Medium7:
                {
                    return 0.24f;
                }
            case MakerAudioPhrase.eP2_125_Happy_Medium8:
                {
                    return 1.236f;
                }
            case MakerAudioPhrase.eP2_126_Happy_Medium9:
                {
                    return 0.345f;
                }
            case MakerAudioPhrase.eP2_127_Happy_Medium10:
                {
                    return 1.464f;
                }
            case MakerAudioPhrase.eP2_128_Happy_Medium11:
                {
                    return 0.574f;
                }
            case MakerAudioPhrase.eP2_129_Happy_Medium12:
                {
                    return 1.543f;
                }
            // Sneeze_Medium2 returns exactly 1, the same as the default branch. A lookup result of
            // 1.0 therefore does not by itself show whether a phrase has its own case.
            case MakerAudioPhrase.eP2_130_Sneeze_Medium1:
                {
                    return 0.469f;
                }
            case MakerAudioPhrase.eP2_131_Sneeze_Medium2:
                {
                    return 1f;
                }
            case MakerAudioPhrase.eP2_132_Sneeze_Medium3:
                {
                    return 0.644f;
                }
            case MakerAudioPhrase.eP2_133_Sneeze_Medium4:
                {
                    return 1.466f;
                }
            // All four Medium annoyed phrases are at most 1.006, and Medium2 (0.706) and Medium4
            // (0.705) differ by 0.001. Every one is shorter than each small annoyed phrase except
            // Small4's 0.67.
            case MakerAudioPhrase.eP2_134_Annoyed_Medium1:
                {
                    return 1.006f;
                }
            case MakerAudioPhrase.eP2_135_Annoyed_Medium2:
                {
                    return 0.706f;
                }
            case MakerAudioPhrase.eP2_136_Annoyed_Medium3:
                {
                    return 0.874f;
                }
            case MakerAudioPhrase.eP2_137_Annoyed_Medium4:
                {
                    return 0.705f;
                }
            // The Medium sad phrases run from 0.826 to 3.136. Medium4 at 3.136 is more than twice
            // any other Medium sad entry.
            case MakerAudioPhrase.eP2_138_Sad_Medium1:
                {
                    return 1.086f;
                }
            case MakerAudioPhrase.eP2_139_Sad_Medium2:
                {
                    return 0.826f;
                }
            case MakerAudioPhrase.eP2_140_Sad_Medium3:
                {
                    return 1.303f;
                }
            case MakerAudioPhrase.eP2_141_Sad_Medium4:
                {
                    return 3.136f;
                }
            // The Medium grumpy phrases range from 1.793 to 3.078. Each is longer than the small
            // grumpy phrase with the same number.
            case MakerAudioPhrase.eP2_142_Grumpy_Medium1:
                {
                    return 1.793f;
                }
            case MakerAudioPhrase.eP2_143_Grumpy_Medium2:
                {
                    return 3.078f;
                }
            case MakerAudioPhrase.eP2_144_Grumpy_Medium3:
                {
                    return 2.258f;
                }
            case MakerAudioPhrase.eP2_145_Grumpy_Medium4:
                {
                    return 2.014f;
                }
            // In the Medium tier panting is nearly even (2.134 and 1.974), while licking splits
            // widely (3.621 and 1.96).
            case MakerAudioPhrase.eP2_146_Panting_Medium1:
                {
                    return 2.134f;
                }
            case MakerAudioPhrase.eP2_147_Panting_Medium2:
                {
                    return 1.974f;
                }
            case MakerAudioPhrase.eP2_148_Licking_Medium1:
                {
                    return 3.621f;
                }
            case MakerAudioPhrase.eP2_149_Licking_Medium2:
                {
                    return 1.96f;
                }
            // The Medium excited phrases lie between 1.288 (Medium3) and 2.595 (Medium2).
            case MakerAudioPhrase.eP2_150_ExcitedHappy_Medium1:
                {
                    return 1.316f;
                }
            case MakerAudioPhrase.eP2_151_ExcitedHappy_Medium2:
                {
                    return 2.595f;
                }
            case MakerAudioPhrase.eP2_152_ExcitedHappy_Medium3:
                {
                    return 1.288f;
                }
            case MakerAudioPhrase.eP2_153_ExcitedHappy_Medium4:
                {
                    return 2.359f;
                }
            case MakerAudioPhrase.eP2_154_ExcitedHappy_Medium5:
                {
                    return 1.66f;
                }
            case MakerAudioPhrase.eP2_155_ExcitedHappy_Medium6:
                {
                    return 2.164f;
                }
            case MakerAudioPhrase.eP2_156_ExcitedHappy_Medium7:
                {
                    return 1.667f;
                }
            case MakerAudioPhrase.eP2_157_ExcitedHappy_Medium8:
                {
                    return 2.311f;
                }
            // The Medium hyper phrases increase strictly with their number: 1.193, 1.488, 2.537,
            // 4.058.
            case MakerAudioPhrase.eP2_158_Hyper_Medium1:
                {
                    return 1.193f;
                }
            case MakerAudioPhrase.eP2_159_Hyper_Medium2:
                {
                    return 1.488f;
                }
            case MakerAudioPhrase.eP2_160_Hyper_Medium3:
                {
                    return 2.537f;
                }
            case MakerAudioPhrase.eP2_161_Hyper_Medium4:
                {
                    return 4.058f;
                }
            // The Medium extreme pair, 3.724 and 4.334, are the longest extreme phrases of P1 to
            // P3.
            case MakerAudioPhrase.eP2_162_Extreme_Medium1:
                {
                    return 3.724f;
                }
            case MakerAudioPhrase.eP2_163_Extreme_Medium2:
                {
                    return 4.334f;
                }
            // The Medium content phrases range from 1.282 (Medium1) to 4.495 (Medium3).
            case MakerAudioPhrase.eP2_164_Content_Medium1:
                {
                    return 1.282f;
                }
            case MakerAudioPhrase.eP2_165_Content_Medium2:
                {
                    return 3.337f;
                }
            case MakerAudioPhrase.eP2_166_Content_Medium3:
                {
                    return 4.495f;
                }
            case MakerAudioPhrase.eP2_167_Content_Medium4:
                {
                    return 2.726f;
                }
            case MakerAudioPhrase.eP2_168_Content_Medium5:
                {
                    return 3.557f;
                }
            case MakerAudioPhrase.eP2_169_Content_Medium6:
                {
                    return 3.377f;
                }
            case MakerAudioPhrase.eP2_170_Content_Medium7:
                {
                    return 3.497f;
                }
            case MakerAudioPhrase.eP2_171_Content_Medium8:
                {
                    return 1.464f;
                }
            // The Medium affection phrases range from 1.335 (Medium3) to 4.426 (Medium8).
            case MakerAudioPhrase.eP2_172_Affection_Medium1:
                {
                    return 2.242f;
                }
            case MakerAudioPhrase.eP2_173_Affection_Medium2:
                {
                    return 3.956f;
                }
            case MakerAudioPhrase.eP2_174_Affection_Medium3:
                {
                    return 1.335f;
                }
            case MakerAudioPhrase.eP2_175_Affection_Medium4:
                {
                    return 1.767f;
                }
            case MakerAudioPhrase.eP2_176_Affection_Medium5:
                {
                    return 2.199f;
                }
            case MakerAudioPhrase.eP2_177_Affection_Medium6:
                {
                    return 2.112f;
                }
            case MakerAudioPhrase.eP2_178_Affection_Medium7:
                {
                    return 1.803f;
                }
            case MakerAudioPhrase.eP2_179_Affection_Medium8:
                {
                    return 4.426f;
                }
            // The seven Medium whine phrases span 0.477 (Medium7) to 3.834 (Medium3).
            case MakerAudioPhrase.eP2_180_Whine_Medium1:
                {
                    return 1.589f;
                }
            case MakerAudioPhrase.eP2_181_Whine_Medium2:
                {
                    return 1.51f;
                }
            case MakerAudioPhrase.eP2_182_Whine_Medium3:
                {
                    return 3.834f;
                }
            case MakerAudioPhrase.eP2_183_Whine_Medium4:
                {
                    return 1.311f;
                }
            case MakerAudioPhrase.eP2_184_Whine_Medium5:
                {
                    return 1.457f;
                }
            case MakerAudioPhrase.eP2_185_Whine_Medium6:
                {
                    return 1.994f;
                }
            case MakerAudioPhrase.eP2_186_Whine_Medium7:
                {
                    return 0.477f;
                }
            // The Medium rev-up phrase (1.871) and the first Medium fun-howl (1.865) differ by
            // only 0.006. The three fun-howls then rise to 2.251 and 2.854.
            case MakerAudioPhrase.eP2_187_RevUp_Medium:
                {
                    return 1.871f;
                }
            case MakerAudioPhrase.eP2_188_FunHowl_Medium1_Fwd:
                {
                    return 1.865f;
                }
            case MakerAudioPhrase.eP2_189_FunHowl_Medium2_Fwd:
                {
                    return 2.251f;
                }
            case MakerAudioPhrase.eP2_190_FunHowl_Medium3_Fwd:
                {
                    return 2.854f;
                }
            // The Medium spin-out is 2.49. The chase-tail phrases that follow rise with their
            // number: 0.894, 1.773, 2.238.
            case MakerAudioPhrase.eP2_191_SpinOut_Medium:
                {
                    return 2.49f;
                }
            case MakerAudioPhrase.eP2_192_ChaseTail_Medium1:
                {
                    return 0.894f;
                }
            case MakerAudioPhrase.eP2_193_ChaseTail_Medium2:
                {
                    return 1.773f;
                }
            case MakerAudioPhrase.eP2_194_ChaseTail_Medium3:
                {
                    return 2.238f;
                }
            // The Medium surprised phrases run from 0.406 (Medium8) to 3.23 (Medium4), with the
            // same longest and shortest entries as the small set.
            case MakerAudioPhrase.eP2_195_Surprised_Medium1:
                {
                    return 0.578f;
                }
            case MakerAudioPhrase.eP2_196_Surprised_Medium2:
                {
                    return 1.44f;
                }
            case MakerAudioPhrase.eP2_197_Surprised_Medium3:
                {
                    return 1.225f;
                }
            case MakerAudioPhrase.eP2_198_Surprised_Medium4:
                {
                    return 3.23f;
                }
            case MakerAudioPhrase.eP2_199_Surprised_Medium5:
                {
                    return 1.949f;
                }
            case MakerAudioPhrase.eP2_200_Surprised_Medium6:
                {
                    return 1.784f;
                }
            case MakerAudioPhrase.eP2_201_Surprised_Medium7:
                {
                    return 2.031f;
                }
            case MakerAudioPhrase.eP2_202_Surprised_Medium8:
                {
                    return 0.406f;
                }
            // The Medium shaken phrases range from 2.676 to 4.064. Three of the four pass 3.5.
            case MakerAudioPhrase.eP2_203_Shaken_Medium1:
                {
                    return 4.064f;
                }
            case MakerAudioPhrase.eP2_204_Shaken_Medium2:
                {
                    return 2.676f;
                }
            case MakerAudioPhrase.eP2_205_Shaken_Medium3:
                {
                    return 3.598f;
                }
            case MakerAudioPhrase.eP2_206_Shaken_Medium4:
                {
                    return 3.649f;
                }
            // The Medium after-shaken phrases fall from 2.092 (Medium1) to 0.711 (Medium3).
            case MakerAudioPhrase.eP2_207_AfterShaken_Medium1:
                {
                    return 2.092f;
                }
            case MakerAudioPhrase.eP2_208_AfterShaken_Medium2:
                {
                    return 1.793f;
                }
            case MakerAudioPhrase.eP2_209_AfterShaken_Medium3:
                {
                    return 0.711f;
                }
            case MakerAudioPhrase.eP2_210_AfterShaken_Medium4:
                {
                    return 1.349f;
                }
            // The Medium crazy-laugh phrases, 2.872 and 2.476, are shorter than both small and
            // both big ones.
            case MakerAudioPhrase.eP2_211_CrazyLaugh_Medium1:
                {
                    return 2.872f;
                }
            case MakerAudioPhrase.eP2_212_CrazyLaugh_Medium2:
                {
                    return 2.476f;
                }
            // The Medium confused phrases lie between 0.485 and 1.438.
            case MakerAudioPhrase.eP2_213_Confused_Medium1:
                {
                    return 0.485f;
                }
            case MakerAudioPhrase.eP2_214_Confused_Medium2:
                {
                    return 0.98f;
                }
            case MakerAudioPhrase.eP2_215_Confused_Medium3:
                {
                    return 1.438f;
                }
            case MakerAudioPhrase.eP2_216_Confused_Medium4:
                {
                    return 1.034f;
                }
            // The Medium howl phrases range from 1.572 (Medium1) to 3.972 (Medium2).
            case MakerAudioPhrase.eP2_217_Howl_Medium1:
                {
                    return 1.572f;
                }
            case MakerAudioPhrase.eP2_218_Howl_Medium2:
                {
                    return 3.972f;
                }
            case MakerAudioPhrase.eP2_219_Howl_Medium3:
                {
                    return 2.929f;
                }
            case MakerAudioPhrase.eP2_220_Howl_Medium4:
                {
                    return 2.26f;
                }
            // The Medium relax phrases range from 0.496 (Medium2) to 2.789 (Medium3).
            case MakerAudioPhrase.eP2_221_Relax_Medium1:
                {
                    return 1.637f;
                }
            case MakerAudioPhrase.eP2_222_Relax_Medium2:
                {
                    return 0.496f;
                }
            case MakerAudioPhrase.eP2_223_Relax_Medium3:
                {
                    return 2.789f;
                }
            case MakerAudioPhrase.eP2_224_Relax_Medium4:
                {
                    return 1.136f;
                }
            // The Medium lazy phrases range from 2.155 to 5.627. Medium3 at 5.627 is the second
            // longest value in P2, after Music_Medium3.
            case MakerAudioPhrase.eP2_225_Lazy_Medium1:
                {
                    return 2.485f;
                }
            case MakerAudioPhrase.eP2_226_Lazy_Medium2:
                {
                    return 4.503f;
                }
            case MakerAudioPhrase.eP2_227_Lazy_Medium3:
                {
                    return 5.627f;
                }
            case MakerAudioPhrase.eP2_228_Lazy_Medium4:
                {
                    return 2.155f;
                }
            // The Medium EE_Animals pair is 0.913 then 1.132, the opposite order to the small
            // pair.
            case MakerAudioPhrase.eP2_229_EE_Animals_Medium1:
                {
                    return 0.913f;
                }
            case MakerAudioPhrase.eP2_230_EE_Animals_Medium2:
                {
                    return 1.132f;
                }
            // The Medium walking phrases span 0.569 (Medium3) to 4.433 (Medium8).
            case MakerAudioPhrase.eP2_231_Walking_Medium1:
                {
                    return 3.329f;
                }
            case MakerAudioPhrase.eP2_232_Walking_Medium2:
                {
                    return 3.07f;
                }
            case MakerAudioPhrase.eP2_233_Walking_Medium3:
                {
                    return 0.569f;
                }
            case MakerAudioPhrase.eP2_234_Walking_Medium4:
                {
                    return 4.356f;
                }
            case MakerAudioPhrase.eP2_235_Walking_Medium5:
                {
                    return 2.617f;
                }
            case MakerAudioPhrase.eP2_236_Walking_Medium6:
                {
                    return 1.042f;
                }
            case MakerAudioPhrase.eP2_237_Walking_Medium7:
                {
                    return 1.109f;
                }
            case MakerAudioPhrase.eP2_238_Walking_Medium8:
                {
                    return 4.433f;
                }
            // The Medium ouch phrases sit in a narrow band, 0.478 to 0.564.
            case MakerAudioPhrase.eP2_239_Ouch_Medium1:
                {
                    return 0.564f;
                }
            case MakerAudioPhrase.eP2_240_Ouch_Medium2:
                {
                    return 0.5f;
                }
            case MakerAudioPhrase.eP2_241_Ouch_Medium3:
                {
                    return 0.478f;
                }
            case MakerAudioPhrase.eP2_242_Ouch_Medium4:
                {
                    return 0.495f;
                }
            // The Medium one-ear phrases are 0.624, 0.49 and 0.737. Unlike the small tier, they do
            // not rise in order.
            case MakerAudioPhrase.eP2_243_OneEar_Medium1:
                {
                    return 0.624f;
                }
            case MakerAudioPhrase.eP2_244_OneEar_Medium2:
                {
                    return 0.49f;
                }
            case MakerAudioPhrase.eP2_245_OneEar_Medium3:
                {
                    return 0.737f;
                }
            // The Medium response barks range from 0.249 to 0.539. Every one except Medium1 is
            // longer than the longest small bark, 0.288.
            case MakerAudioPhrase.eP2_246_ResponceBark_Medium1:
                {
                    return 0.249f;
                }
            case MakerAudioPhrase.eP2_247_ResponceBark_Medium2:
                {
                    return 0.435f;
                }
            case MakerAudioPhrase.eP2_248_ResponceBark_Medium3:
                {
                    return 0.455f;
                }
            case MakerAudioPhrase.eP2_249_ResponceBark_Medium4:
                {
                    return 0.539f;
                }
            case MakerAudioPhrase.eP2_250_ResponceBark_Medium5:
                {
                    return 0.454f;
                }
            case MakerAudioPhrase.eP2_251_ResponceBark_Medium6:
                {
                    return 0.53f;
                }
            // The Medium babble phrases range from 1.256 (Medium7) to 2.464 (Medium4).
            case MakerAudioPhrase.eP2_252_Babble_Medium1:
                {
                    return 2.088f;
                }
            case MakerAudioPhrase.eP2_253_Babble_Medium2:
                {
                    return 2.271f;
                }
            case MakerAudioPhrase.eP2_254_Babble_Medium3:
                {
                    return 1.624f;
                }
            case MakerAudioPhrase.eP2_255_Babble_Medium4:
                {
                    return 2.464f;
                }
            case MakerAudioPhrase.eP2_256_Babble_Medium5:
                {
                    return 1.384f;
                }
            case MakerAudioPhrase.eP2_257_Babble_Medium6:
                {
                    return 2.291f;
                }
            case MakerAudioPhrase.eP2_258_Babble_Medium7:
                {
                    return 1.256f;
                }
            case MakerAudioPhrase.eP2_259_Babble_Medium8:
                {
                    return 1.8f;
                }
            // The Medium music phrases range from 1.626 to 6.609. Medium3 at 6.609 is the longest
            // value in P2.
            case MakerAudioPhrase.eP2_260_Music_Medium1:
                {
                    return 1.626f;
                }
            case MakerAudioPhrase.eP2_261_Music_Medium2:
                {
                    return 2.627f;
                }
            case MakerAudioPhrase.eP2_262_Music_Medium3:
                {
                    return 6.609f;
                }
            case MakerAudioPhrase.eP2_263_Music_Medium4:
                {
                    return 3.042f;
                }
            case MakerAudioPhrase.eP2_264_Music_Medium5:
                {
                    return 4.061f;
                }
            case MakerAudioPhrase.eP2_265_Music_Medium6:
                {
                    return 5.76f;
                }
            case MakerAudioPhrase.eP2_266_Music_Medium7:
                {
                    return 3.861f;
                }
            case MakerAudioPhrase.eP2_267_Music_Medium8:
                {
                    return 3.463f;
                }
            // The Medium intro phrases fall strictly with their number: 2.022, 1.563, 1.489,
            // 0.334.
            case MakerAudioPhrase.eP2_268_Idle_Intro_Medium1:
                {
                    return 2.022f;
                }
            case MakerAudioPhrase.eP2_269_Idle_Intro_Medium2:
                {
                    return 1.563f;
                }
            case MakerAudioPhrase.eP2_270_Idle_Intro_Medium3:
                {
                    return 1.489f;
                }
            case MakerAudioPhrase.eP2_271_Idle_Intro_Medium4:
                {
                    return 0.334f;
                }
            // The Medium explore phrases range from 0.737 (Medium09) to 3.272 (Medium03).
            case MakerAudioPhrase.eP2_272_Idle_Explore_Medium01:
                {
                    return 2.253f;
                }
            case MakerAudioPhrase.eP2_273_Idle_Explore_Medium02:
                {
                    return 1.408f;
                }
            case MakerAudioPhrase.eP2_274_Idle_Explore_Medium03:
                {
                    return 3.272f;
                }
            case MakerAudioPhrase.eP2_275_Idle_Explore_Medium04:
                {
                    return 1.234f;
                }
            case MakerAudioPhrase.eP2_276_Idle_Explore_Medium05:
                {
                    return 2.144f;
                }
            case MakerAudioPhrase.eP2_277_Idle_Explore_Medium06:
                {
                    return 1.11f;
                }
            case MakerAudioPhrase.eP2_278_Idle_Explore_Medium07:
                {
                    return 1.58f;
                }
            case MakerAudioPhrase.eP2_279_Idle_Explore_Medium08:
                {
                    return 1.917f;
                }
            case MakerAudioPhrase.eP2_280_Idle_Explore_Medium09:
                {
                    return 0.737f;
                }
            case MakerAudioPhrase.eP2_281_Idle_Explore_Medium10:
                {
                    return 1.518f;
                }
            case MakerAudioPhrase.eP2_282_Idle_Explore_Medium11:
                {
                    return 1.373f;
                }
            // The Medium restless phrases range from 1.221 (Medium07) to 2.334 (Medium10).
            case MakerAudioPhrase.eP2_283_Idle_Restless_Medium01:
                {
                    return 1.971f;
                }
            case MakerAudioPhrase.eP2_284_Idle_Restless_Medium02:
                {
                    return 2.007f;
                }
            case MakerAudioPhrase.eP2_285_Idle_Restless_Medium03:
                {
                    return 1.764f;
                }
            case MakerAudioPhrase.eP2_286_Idle_Restless_Medium04:
                {
                    return 1.933f;
                }
            case MakerAudioPhrase.eP2_287_Idle_Restless_Medium05:
                {
                    return 1.986f;
                }
            case MakerAudioPhrase.eP2_288_Idle_Restless_Medium06:
                {
                    return 1.381f;
                }
            case MakerAudioPhrase.eP2_289_Idle_Restless_Medium07:
                {
                    return 1.221f;
                }
            case MakerAudioPhrase.eP2_290_Idle_Restless_Medium08:
                {
                    return 1.234f;
                }
            case MakerAudioPhrase.eP2_291_Idle_Restless_Medium09:
                {
                    return 1.774f;
                }
            case MakerAudioPhrase.eP2_292_Idle_Restless_Medium10:
                {
                    return 2.334f;
                }
            // Hungry_Medium1 at 0.956 is less than a third of each other Medium hungry phrase
            // (3.124 to 4.422).
            case MakerAudioPhrase.eP2_293_Hungry_Medium1:
                {
                    return 0.956f;
                }
            case MakerAudioPhrase.eP2_294_Hungry_Medium2:
                {
                    return 4.422f;
                }
            case MakerAudioPhrase.eP2_295_Hungry_Medium3:
                {
                    return 3.124f;
                }
            case MakerAudioPhrase.eP2_296_Hungry_Medium4:
                {
                    return 3.672f;
                }
            // All four Medium eating phrases exceed 3.5, from 3.514 to 4.299. They are the last P2
            // cases.
            case MakerAudioPhrase.eP2_297_Eating_Medium1:
                {
                    return 3.867f;
                }
            case MakerAudioPhrase.eP2_298_Eating_Medium2:
                {
                    return 3.915f;
                }
            case MakerAudioPhrase.eP2_299_Eating_Medium3:
                {
                    return 3.514f;
                }
            case MakerAudioPhrase.eP2_300_Eating_Medium4:
                {
                    return 4.299f;
                }
            // The Big attach and detach cues lie between 0.418 and 0.557, slightly above the
            // Medium band.
            case MakerAudioPhrase.eP3_100_Face_Attach_Big:
                {
                    return 0.532f;
                }
            case MakerAudioPhrase.eP3_101_Ear_Attach_Big:
                {
                    return 0.47f;
                }
            case MakerAudioPhrase.eP3_102_Ear_Detach_Big:
                {
                    return 0.557f;
                }
            case MakerAudioPhrase.eP3_103_Tail_Attach_Big:
                {
                    return 0.534f;
                }
            case MakerAudioPhrase.eP3_104_Tail_Detach_Big:
                {
                    return 0.418f;
                }
            // At 3.926 the Big pairing phrase is the longest of the four tiers' pairing phrases,
            // about 2.8 times the small one.
            case MakerAudioPhrase.eP3_105_BLE_Pair_Big:
                {
                    return 3.926f;
                }
            // The Big wakeup phrases range from 1.873 (Big5) to 5.013 (Big3). Big6 is written as
            // exactly 3.
            case MakerAudioPhrase.eP3_106_Wakeup_Big1:
                {
                    return 3.386f;
                }
            case MakerAudioPhrase.eP3_107_Wakeup_Big2:
                {
                    return 3.989f;
                }
            case MakerAudioPhrase.eP3_108_Wakeup_Big3:
                {
                    return 5.013f;
                }
            case MakerAudioPhrase.eP3_109_Wakeup_Big4:
                {
                    return 3.703f;
                }
            case MakerAudioPhrase.eP3_110_Wakeup_Big5:
                {
                    return 1.873f;
                }
            case MakerAudioPhrase.eP3_111_Wakeup_Big6:
                {
                    return 3f;
                }
            case MakerAudioPhrase.eP3_112_Wakeup_Big7:
                {
                    return 2.929f;
                }
            case MakerAudioPhrase.eP3_113_Wakeup_Big8:
                {
                    return 3.188f;
                }
            // Three of the four Big sleepy phrases lie between 4.8 and 4.84, and the fourth is
            // 3.793. Every one is longer than every robot sleepy phrase.
            case MakerAudioPhrase.eP3_114_Sleepy_Big1:
                {
                    return 3.793f;
                }
            case MakerAudioPhrase.eP3_115_Sleepy_Big2:
                {
                    return 4.815f;
                }
            case MakerAudioPhrase.eP3_116_Sleepy_Big3:
                {
                    return 4.84f;
                }
            case MakerAudioPhrase.eP3_117_Sleepy_Big4:
                {
                    return 4.8f;
                }
            // The Big happy phrases range from 0.591 (Big7) to 3.389 (Big4). Odd entries 1 to 7
            // stay under 0.85, but Big9 at 2.028 breaks the short-odd pattern of the small and
            // Medium sets.
            case MakerAudioPhrase.eP3_118_Happy_Big1:
                {
                    return 0.7f;
                }
            case MakerAudioPhrase.eP3_119_Happy_Big2:
                {
                    return 1.462f;
                }
            case MakerAudioPhrase.eP3_120_Happy_Big3:
                {
                    return 0.834f;
                }
            case MakerAudioPhrase.eP3_121_Happy_Big4:
                {
                    return 3.389f;
                }
            case MakerAudioPhrase.eP3_122_Happy_Big5:
                {
                    return 0.683f;
                }
            case MakerAudioPhrase.eP3_123_Happy_Big6:
                {
                    return 2.172f;
                }
            case MakerAudioPhrase.eP3_124_Happy_Big7:
                {
                    return 0.591f;
                }
            case MakerAudioPhrase.eP3_125_Happy_Big8:
                {
                    return 2.047f;
                }
            case MakerAudioPhrase.eP3_126_Happy_Big9:
                {
                    return 2.028f;
                }
            case MakerAudioPhrase.eP3_127_Happy_Big10:
                {
                    return 2.454f;
                }
            case MakerAudioPhrase.eP3_128_Happy_Big11:
                {
                    return 1.089f;
                }
            case MakerAudioPhrase.eP3_129_Happy_Big12:
                {
                    return 2.419f;
                }
            // The Big sneezes range from 0.502 to 1.59.
            case MakerAudioPhrase.eP3_130_Sneeze_Big1:
                {
                    return 0.502f;
                }
            case MakerAudioPhrase.eP3_131_Sneeze_Big2:
                {
                    return 1.59f;
                }
            case MakerAudioPhrase.eP3_132_Sneeze_Big3:
                {
                    return 1.015f;
                }
            case MakerAudioPhrase.eP3_133_Sneeze_Big4:
                {
                    return 1.244f;
                }
            // This tier spells the category Annoying, not Annoyed, so a search for the Annoyed
            // names misses these four cases. They range from 0.682 to 1.828.
            case MakerAudioPhrase.eP3_134_Annoying_Big1:
                {
                    return 1.189f;
                }
            case MakerAudioPhrase.eP3_135_Annoying_Big2:
                {
                    return 1.828f;
                }
            case MakerAudioPhrase.eP3_136_Annoying_Big3:
                {
                    return 1.203f;
                }
            case MakerAudioPhrase.eP3_137_Annoying_Big4:
                {
                    return 0.682f;
                }
            // The Big sad phrases range from 1.282 to 3.369.
            case MakerAudioPhrase.eP3_138_Sad_Big1:
                {
                    return 1.282f;
                }
            case MakerAudioPhrase.eP3_139_Sad_Big2:
                {
                    return 3.369f;
                }
            case MakerAudioPhrase.eP3_140_Sad_Big3:
                {
                    return 2.077f;
                }
            case MakerAudioPhrase.eP3_141_Sad_Big4:
                {
                    return 3.002f;
                }
            // The Big grumpy phrases range from 1.51 to 2.941.
            case MakerAudioPhrase.eP3_142_Grumpy_Big1:
                {
                    return 1.57f;
                }
            case MakerAudioPhrase.eP3_143_Grumpy_Big2:
                {
                    return 2.941f;
                }
            case MakerAudioPhrase.eP3_144_Grumpy_Big3:
                {
                    return 2.416f;
                }
            case MakerAudioPhrase.eP3_145_Grumpy_Big4:
                {
                    return 1.51f;
                }
            // In the Big tier panting (4.428 and 2.874) and licking (5.205 and 4.11) are far
            // longer than in the other tiers. Panting_Big1 has the same value as Content_Big5.
            case MakerAudioPhrase.eP3_146_Panting_Big1:
                {
                    return 4.428f;
                }
            case MakerAudioPhrase.eP3_147_Panting_Big2:
                {
                    return 2.874f;
                }
            case MakerAudioPhrase.eP3_148_Licking_Big1:
                {
                    return 5.205f;
                }
            case MakerAudioPhrase.eP3_149_Licking_Big2:
                {
                    return 4.11f;
                }
            // The Big excited phrases range from 2.651 (Big2) to 5.529 (Big8).
            case MakerAudioPhrase.eP3_150_ExcitedHappy_Big1:
                {
                    return 3.977f;
                }
            case MakerAudioPhrase.eP3_151_ExcitedHappy_Big2:
                {
                    return 2.651f;
                }
            case MakerAudioPhrase.eP3_152_ExcitedHappy_Big3:
                {
                    return 2.935f;
                }
            case MakerAudioPhrase.eP3_153_ExcitedHappy_Big4:
                {
                    return 3.386f;
                }
            case MakerAudioPhrase.eP3_154_ExcitedHappy_Big5:
                {
                    return 3.324f;
                }
            case MakerAudioPhrase.eP3_155_ExcitedHappy_Big6:
                {
                    return 4.459f;
                }
            case MakerAudioPhrase.eP3_156_ExcitedHappy_Big7:
                {
                    return 4.145f;
                }
            case MakerAudioPhrase.eP3_157_ExcitedHappy_Big8:
                {
                    return 5.529f;
                }
            // The Big hyper phrases range from 3.222 to 6.078. Big2 (6.065) and Big4 (6.078) are
            // only 0.013 apart.
            case MakerAudioPhrase.eP3_158_Hyper_Big1:
                {
                    return 3.222f;
                }
            case MakerAudioPhrase.eP3_159_Hyper_Big2:
                {
                    return 6.065f;
                }
            case MakerAudioPhrase.eP3_160_Hyper_Big3:
                {
                    return 4.609f;
                }
            case MakerAudioPhrase.eP3_161_Hyper_Big4:
                {
                    return 6.078f;
                }
            // The Big extreme pair is 3.515 and 4.649.
            case MakerAudioPhrase.eP3_162_Extreme_Big1:
                {
                    return 3.515f;
                }
            case MakerAudioPhrase.eP3_163_Extreme_Big2:
                {
                    return 4.649f;
                }
            // The Big content phrases range from 2.606 (Big7) to 4.607 (Big1).
            case MakerAudioPhrase.eP3_164_Content_Big1:
                {
                    return 4.607f;
                }
            case MakerAudioPhrase.eP3_165_Content_Big2:
                {
                    return 3.703f;
                }
            case MakerAudioPhrase.eP3_166_Content_Big3:
                {
                    return 3.673f;
                }
            case MakerAudioPhrase.eP3_167_Content_Big4:
                {
                    return 2.984f;
                }
            case MakerAudioPhrase.eP3_168_Content_Big5:
                {
                    return 4.428f;
                }
            case MakerAudioPhrase.eP3_169_Content_Big6:
                {
                    return 3.218f;
                }
            case MakerAudioPhrase.eP3_170_Content_Big7:
                {
                    return 2.606f;
                }
            case MakerAudioPhrase.eP3_171_Content_Big8:
                {
                    return 2.778f;
                }
            // The Big affection phrases range from 1.655 (Big3) to 4.604 (Big2).
            case MakerAudioPhrase.eP3_172_Affection_Big1:
                {
                    return 3.492f;
                }
            case MakerAudioPhrase.eP3_173_Affection_Big2:
                {
                    return 4.604f;
                }
            case MakerAudioPhrase.eP3_174_Affection_Big3:
                {
                    return 1.655f;
                }
            case MakerAudioPhrase.eP3_175_Affection_Big4:
                {
                    return 3.133f;
                }
            case MakerAudioPhrase.eP3_176_Affection_Big5:
                {
                    return 3.702f;
                }
            case MakerAudioPhrase.eP3_177_Affection_Big6:
                {
                    return 3.629f;
                }
            case MakerAudioPhrase.eP3_178_Affection_Big7:
                {
                    return 1.82f;
                }
            case MakerAudioPhrase.eP3_179_Affection_Big8:
                {
                    return 3.748f;
                }
            // The seven Big whine phrases run from 1.013 to 3.017. Big4 (1.013) and Big7 (1.085)
            // are the two near 1.0.
            case MakerAudioPhrase.eP3_180_Whine_Big1:
                {
                    return 2.958f;
                }
            case MakerAudioPhrase.eP3_181_Whine_Big2:
                {
                    return 2.376f;
                }
            case MakerAudioPhrase.eP3_182_Whine_Big3:
                {
                    return 2.923f;
                }
            case MakerAudioPhrase.eP3_183_Whine_Big4:
                {
                    return 1.013f;
                }
            case MakerAudioPhrase.eP3_184_Whine_Big5:
                {
                    return 3.017f;
                }
            case MakerAudioPhrase.eP3_185_Whine_Big6:
                {
                    return 2.345f;
                }
            case MakerAudioPhrase.eP3_186_Whine_Big7:
                {
                    return 1.085f;
                }
            // The Big rev-up is 4.09, the longest rev-up of the four tiers. The forward fun-howls
            // that follow are 1.751, 2.47 and 2.257.
            case MakerAudioPhrase.eP3_187_RevUp_Big:
                {
                    return 4.09f;
                }
            case MakerAudioPhrase.eP3_188_FunHowl_Big1_Fwd:
                {
                    return 1.751f;
                }
            case MakerAudioPhrase.eP3_189_FunHowl_Big2_Fwd:
                {
                    return 2.47f;
                }
            case MakerAudioPhrase.eP3_190_FunHowl_Big3_Fwd:
                {
                    return 2.257f;
                }
            // The Big spin-out is 3.383. The Big chase-tail phrases rise with their number: 0.778,
            // 1.399, 2.835.
            case MakerAudioPhrase.eP3_191_SpinOut_Big:
                {
                    return 3.383f;
                }
            case MakerAudioPhrase.eP3_192_ChaseTail_Big1:
                {
                    return 0.778f;
                }
            case MakerAudioPhrase.eP3_193_ChaseTail_Big2:
                {
                    return 1.399f;
                }
            case MakerAudioPhrase.eP3_194_ChaseTail_Big3:
                {
                    return 2.835f;
                }
            // The Big surprised phrases run from 0.664 (Big8) to 2.957 (Big7). Here entry 4 is not
            // the longest, unlike the small and Medium sets.
            case MakerAudioPhrase.eP3_195_Surprised_Big1:
                {
                    return 0.807f;
                }
            case MakerAudioPhrase.eP3_196_Surprised_Big2:
                {
                    return 1.032f;
                }
            case MakerAudioPhrase.eP3_197_Surprised_Big3:
                {
                    return 1.443f;
                }
            case MakerAudioPhrase.eP3_198_Surprised_Big4:
                {
                    return 2.706f;
                }
            case MakerAudioPhrase.eP3_199_Surprised_Big5:
                {
                    return 1.747f;
                }
            case MakerAudioPhrase.eP3_200_Surprised_Big6:
                {
                    return 1.85f;
                }
            case MakerAudioPhrase.eP3_201_Surprised_Big7:
                {
                    return 2.957f;
                }
            case MakerAudioPhrase.eP3_202_Surprised_Big8:
                {
                    return 0.664f;
                }
            // The Big shaken phrases range from 0.659 (Big2) to 2.857 (Big4).
            case MakerAudioPhrase.eP3_203_Shaken_Big1:
                {
                    return 2.426f;
                }
            case MakerAudioPhrase.eP3_204_Shaken_Big2:
                {
                    return 0.659f;
                }
            case MakerAudioPhrase.eP3_205_Shaken_Big3:
                {
                    return 2.061f;
                }
            case MakerAudioPhrase.eP3_206_Shaken_Big4:
                {
                    return 2.857f;
                }
            // The Big after-shaken phrases range from 0.918 (Big3) to 2.831 (Big1).
            case MakerAudioPhrase.eP3_207_AfterShaken_Big1:
                {
                    return 2.831f;
                }
            case MakerAudioPhrase.eP3_208_AfterShaken_Big2:
                {
                    return 2.814f;
                }
            case MakerAudioPhrase.eP3_209_AfterShaken_Big3:
                {
                    return 0.918f;
                }
            case MakerAudioPhrase.eP3_210_AfterShaken_Big4:
                {
                    return 1.841f;
                }
            // The Big crazy-laugh pair, 3.516 and 3.361, is close to the small pair.
            case MakerAudioPhrase.eP3_211_CrazyLaugh_Big1:
                {
                    return 3.516f;
                }
            case MakerAudioPhrase.eP3_212_CrazyLaugh_Big2:
                {
                    return 3.361f;
                }
            // The Big confused phrases range from 0.7 to 1.629. Confused_Big1 has the same value
            // as Happy_Big1.
            case MakerAudioPhrase.eP3_213_Confused_Big1:
                {
                    return 0.7f;
                }
            case MakerAudioPhrase.eP3_214_Confused_Big2:
                {
                    return 1.347f;
                }
            case MakerAudioPhrase.eP3_215_Confused_Big3:
                {
                    return 1.629f;
                }
            case MakerAudioPhrase.eP3_216_Confused_Big4:
                {
                    return 1.363f;
                }
            // The Big howl phrases range from 2.046 to 3.888.
            case MakerAudioPhrase.eP3_217_Howl_Big1:
                {
                    return 2.046f;
                }
            case MakerAudioPhrase.eP3_218_Howl_Big2:
                {
                    return 3.888f;
                }
            case MakerAudioPhrase.eP3_219_Howl_Big3:
                {
                    return 3.711f;
                }
            case MakerAudioPhrase.eP3_220_Howl_Big4:
                {
                    return 3.131f;
                }
            // The Big relax phrases alternate: the odd entries are long (2.418 and 2.469), the
            // even ones short (0.522 and 0.835).
            case MakerAudioPhrase.eP3_221_Relax_Big1:
                {
                    return 2.418f;
                }
            case MakerAudioPhrase.eP3_222_Relax_Big2:
                {
                    return 0.522f;
                }
            case MakerAudioPhrase.eP3_223_Relax_Big3:
                {
                    return 2.469f;
                }
            case MakerAudioPhrase.eP3_224_Relax_Big4:
                {
                    return 0.835f;
                }
            // The Big lazy phrases range from 1.726 to 6.665.
            case MakerAudioPhrase.eP3_225_Lazy_Big1:
                {
                    return 1.726f;
                }
            case MakerAudioPhrase.eP3_226_Lazy_Big2:
                {
                    return 6.665f;
                }
            case MakerAudioPhrase.eP3_227_Lazy_Big3:
                {
                    return 4.966f;
                }
            case MakerAudioPhrase.eP3_228_Lazy_Big4:
                {
                    return 2.883f;
                }
            // The Big EE_Animals pair is 1.613 and 3.669.
            case MakerAudioPhrase.eP3_229_EE_Animals_Big1:
                {
                    return 1.613f;
                }
            case MakerAudioPhrase.eP3_230_EE_Animals_Big2:
                {
                    return 3.669f;
                }
            // The Big walking phrases span 0.944 (Big3) to 7.861 (Big8). Big8 is the second
            // longest value in P3.
            case MakerAudioPhrase.eP3_231_Walking_Big1:
                {
                    return 4.146f;
                }
            case MakerAudioPhrase.eP3_232_Walking_Big2:
                {
                    return 6.768f;
                }
            case MakerAudioPhrase.eP3_233_Walking_Big3:
                {
                    return 0.944f;
                }
            case MakerAudioPhrase.eP3_234_Walking_Big4:
                {
                    return 5.024f;
                }
            case MakerAudioPhrase.eP3_235_Walking_Big5:
                {
                    return 4.499f;
                }
            case MakerAudioPhrase.eP3_236_Walking_Big6:
                {
                    return 1.803f;
                }
            case MakerAudioPhrase.eP3_237_Walking_Big7:
                {
                    return 2.781f;
                }
            case MakerAudioPhrase.eP3_238_Walking_Big8:
                {
                    return 7.861f;
                }
            // The Big ouch phrases range from 0.433 to 0.86.
            case MakerAudioPhrase.eP3_239_Ouch_Big1:
                {
                    return 0.677f;
                }
            case MakerAudioPhrase.eP3_240_Ouch_Big2:
                {
                    return 0.86f;
                }
            case MakerAudioPhrase.eP3_241_Ouch_Big3:
                {
                    return 0.519f;
                }
            case MakerAudioPhrase.eP3_242_Ouch_Big4:
                {
                    return 0.433f;
                }
            // The Big one-ear phrases range from 0.592 to 0.951.
            case MakerAudioPhrase.eP3_243_OneEar_Big1:
                {
                    return 0.852f;
                }
            case MakerAudioPhrase.eP3_244_OneEar_Big2:
                {
                    return 0.592f;
                }
            case MakerAudioPhrase.eP3_245_OneEar_Big3:
                {
                    return 0.951f;
                }
            // The Big response barks range from 0.401 to 0.688.
            case MakerAudioPhrase.eP3_246_ResponceBark_Big1:
                {
                    return 0.414f;
                }
            case MakerAudioPhrase.eP3_247_ResponceBark_Big2:
                {
                    return 0.406f;
                }
            case MakerAudioPhrase.eP3_248_ResponceBark_Big3:
                {
                    return 0.401f;
                }
            case MakerAudioPhrase.eP3_249_ResponceBark_Big4:
                {
                    return 0.688f;
                }
            case MakerAudioPhrase.eP3_250_ResponceBark_Big5:
                {
                    return 0.572f;
                }
            case MakerAudioPhrase.eP3_251_ResponceBark_Big6:
                {
                    return 0.656f;
                }
            // The Big babble phrases range from 0.948 (Big7) to 2.459 (Big5).
            case MakerAudioPhrase.eP3_252_Babble_Big1:
                {
                    return 1.885f;
                }
            case MakerAudioPhrase.eP3_253_Babble_Big2:
                {
                    return 1.99f;
                }
            case MakerAudioPhrase.eP3_254_Babble_Big3:
                {
                    return 1.978f;
                }
            case MakerAudioPhrase.eP3_255_Babble_Big4:
                {
                    return 2.096f;
                }
            case MakerAudioPhrase.eP3_256_Babble_Big5:
                {
                    return 2.459f;
                }
            case MakerAudioPhrase.eP3_257_Babble_Big6:
                {
                    return 2.025f;
                }
            case MakerAudioPhrase.eP3_258_Babble_Big7:
                {
                    return 0.948f;
                }
            case MakerAudioPhrase.eP3_259_Babble_Big8:
                {
                    return 1.775f;
                }
            // The Big music phrases range from 1.081 to 7.97. Three of them pass 7.0, and Big8 at
            // 7.97 is the longest value in P3.
            case MakerAudioPhrase.eP3_260_Music_Big1:
                {
                    return 1.081f;
                }
            case MakerAudioPhrase.eP3_261_Music_Big2:
                {
                    return 4.345f;
                }
            case MakerAudioPhrase.eP3_262_Music_Big3:
                {
                    return 7.155f;
                }
            case MakerAudioPhrase.eP3_263_Music_Big4:
                {
                    return 1.81f;
                }
            case MakerAudioPhrase.eP3_264_Music_Big5:
                {
                    return 3.305f;
                }
            case MakerAudioPhrase.eP3_265_Music_Big6:
                {
                    return 7.125f;
                }
            case MakerAudioPhrase.eP3_266_Music_Big7:
                {
                    return 5.97f;
                }
            case MakerAudioPhrase.eP3_267_Music_Big8:
                {
                    return 7.97f;
                }
            // The Big intro phrases are 1.767, 1.549, 1.594 and 0.307. Big4 at 0.307 is the
            // shortest value in P3.
            case MakerAudioPhrase.eP3_268_Idle_Intro_Big1:
                {
                    return 1.767f;
                }
            case MakerAudioPhrase.eP3_269_Idle_Intro_Big2:
                {
                    return 1.549f;
                }
            case MakerAudioPhrase.eP3_270_Idle_Intro_Big3:
                {
                    return 1.594f;
                }
            case MakerAudioPhrase.eP3_271_Idle_Intro_Big4:
                {
                    return 0.307f;
                }
            // The Big explore phrases range from 0.565 (Big09) to 3.902 (Big07).
            case MakerAudioPhrase.eP3_272_Idle_Explore_Big01:
                {
                    return 2.343f;
                }
            case MakerAudioPhrase.eP3_273_Idle_Explore_Big02:
                {
                    return 0.697f;
                }
            case MakerAudioPhrase.eP3_274_Idle_Explore_Big03:
                {
                    return 2.084f;
                }
            case MakerAudioPhrase.eP3_275_Idle_Explore_Big04:
                {
                    return 1.51f;
                }
            case MakerAudioPhrase.eP3_276_Idle_Explore_Big05:
                {
                    return 1.492f;
                }
            case MakerAudioPhrase.eP3_277_Idle_Explore_Big06:
                {
                    return 1.757f;
                }
            case MakerAudioPhrase.eP3_278_Idle_Explore_Big07:
                {
                    return 3.902f;
                }
            case MakerAudioPhrase.eP3_279_Idle_Explore_Big08:
                {
                    return 2.032f;
                }
            case MakerAudioPhrase.eP3_280_Idle_Explore_Big09:
                {
                    return 0.565f;
                }
            case MakerAudioPhrase.eP3_281_Idle_Explore_Big10:
                {
                    return 0.784f;
                }
            case MakerAudioPhrase.eP3_282_Idle_Explore_Big11:
                {
                    return 2.325f;
                }
            // The Big restless phrases range from 1.261 (Big06) to 2.82 (Big10).
            case MakerAudioPhrase.eP3_283_Idle_Restless_Big01:
                {
                    return 1.888f;
                }
            case MakerAudioPhrase.eP3_284_Idle_Restless_Big02:
                {
                    return 1.685f;
                }
            case MakerAudioPhrase.eP3_285_Idle_Restless_Big03:
                {
                    return 2.697f;
                }
            case MakerAudioPhrase.eP3_286_Idle_Restless_Big04:
                {
                    return 1.327f;
                }
            case MakerAudioPhrase.eP3_287_Idle_Restless_Big05:
                {
                    return 1.337f;
                }
            case MakerAudioPhrase.eP3_288_Idle_Restless_Big06:
                {
                    return 1.261f;
                }
            case MakerAudioPhrase.eP3_289_Idle_Restless_Big07:
                {
                    return 1.589f;
                }
            case MakerAudioPhrase.eP3_290_Idle_Restless_Big08:
                {
                    return 1.587f;
                }
            case MakerAudioPhrase.eP3_291_Idle_Restless_Big09:
                {
                    return 1.609f;
                }
            case MakerAudioPhrase.eP3_292_Idle_Restless_Big10:
                {
                    return 2.82f;
                }
            // The Big hungry phrases range from 3.317 to 4.633.
            case MakerAudioPhrase.eP3_293_Hungry_Big1:
                {
                    return 3.317f;
                }
            case MakerAudioPhrase.eP3_294_Hungry_Big2:
                {
                    return 4.633f;
                }
            case MakerAudioPhrase.eP3_295_Hungry_Big3:
                {
                    return 3.968f;
                }
            case MakerAudioPhrase.eP3_296_Hungry_Big4:
                {
                    return 4.388f;
                }
            // The Big eating phrases range from 3.378 to 5.813. They are the last P3 cases.
            case MakerAudioPhrase.eP3_297_Eating_Big1:
                {
                    return 3.378f;
                }
            case MakerAudioPhrase.eP3_298_Eating_Big2:
                {
                    return 4.394f;
                }
            case MakerAudioPhrase.eP3_299_Eating_Big3:
                {
                    return 5.813f;
                }
            case MakerAudioPhrase.eP3_300_Eating_Big4:
                {
                    return 4.272f;
                }
            // The robot tier opens with Face_Detach rather than Face_Attach as in P1 to P3. Its
            // 0.976 is about 1.75 times the longest attach or detach cue in the other tiers,
            // 0.557.
            case MakerAudioPhrase.eP4_100_Face_Detach_Robot:
                {
                    return 0.976f;
                }
            // All four robot ear and tail cues share the value 0.506, and Eating_Robot1 uses it as
            // well.
            case MakerAudioPhrase.eP4_101_Ear_Attach_Robot:
                {
                    return 0.506f;
                }
            case MakerAudioPhrase.eP4_102_Ear_Detach_Robot:
                {
                    return 0.506f;
                }
            case MakerAudioPhrase.eP4_103_Tail_Attach_Robot:
                {
                    return 0.506f;
                }
            case MakerAudioPhrase.eP4_104_Tail_Detach_Robot:
                {
                    return 0.506f;
                }
            // The robot pairing phrase is 2.81, between the Medium and Big values.
            case MakerAudioPhrase.eP4_105_BLE_Pair_Robot:
                {
                    return 2.81f;
                }
            // The robot wakeup phrases range from 1.48 (Robot1) to 3.916 (Robot8).
            case MakerAudioPhrase.eP4_106_Wakeup_Robot1:
                {
                    return 1.48f;
                }
            case MakerAudioPhrase.eP4_107_Wakeup_Robot2:
                {
                    return 1.89f;
                }
            case MakerAudioPhrase.eP4_108_Wakeup_Robot3:
                {
                    return 2.381f;
                }
            case MakerAudioPhrase.eP4_109_Wakeup_Robot4:
                {
                    return 2.29f;
                }
            case MakerAudioPhrase.eP4_110_Wakeup_Robot5:
                {
                    return 2.628f;
                }
            case MakerAudioPhrase.eP4_111_Wakeup_Robot6:
                {
                    return 3.011f;
                }
            case MakerAudioPhrase.eP4_112_Wakeup_Robot7:
                {
                    return 1.502f;
                }
            case MakerAudioPhrase.eP4_113_Wakeup_Robot8:
                {
                    return 3.916f;
                }
            // The robot sleepy phrases range from 1.562 to 2.712, shorter than every Big sleepy
            // phrase.
            case MakerAudioPhrase.eP4_114_Sleepy_Robot1:
                {
                    return 1.562f;
                }
            case MakerAudioPhrase.eP4_115_Sleepy_Robot2:
                {
                    return 2.712f;
                }
            case MakerAudioPhrase.eP4_116_Sleepy_Robot3:
                {
                    return 2.557f;
                }
            case MakerAudioPhrase.eP4_117_Sleepy_Robot4:
                {
                    return 2.317f;
                }
            // None of the twelve robot happy phrases is short: they range from 1.346 to 4.15, so
            // the short odd entries seen in P1 and P2 do not occur here.
            case MakerAudioPhrase.eP4_118_Happy_Robot1:
                {
                    return 2.33f;
                }
            case MakerAudioPhrase.eP4_119_Happy_Robot2:
                {
                    return 1.857f;
                }
            case MakerAudioPhrase.eP4_120_Happy_Robot3:
                {
                    return 1.346f;
                }
            case MakerAudioPhrase.eP4_121_Happy_Robot4:
                {
                    return 2.949f;
                }
            case MakerAudioPhrase.eP4_122_Happy_Robot5:
                {
                    return 1.42f;
                }
            case MakerAudioPhrase.eP4_123_Happy_Robot6:
                {
                    return 4.15f;
                }
            case MakerAudioPhrase.eP4_124_Happy_Robot7:
                {
                    return 1.725f;
                }
            case MakerAudioPhrase.eP4_125_Happy_Robot8:
                {
                    return 3.771f;
                }
            case MakerAudioPhrase.eP4_126_Happy_Robot9:
                {
                    return 1.653f;
                }
            case MakerAudioPhrase.eP4_127_Happy_Robot10:
                {
                    return 2.864f;
                }
            case MakerAudioPhrase.eP4_128_Happy_Robot11:
                {
                    return 2.647f;
                }
            case MakerAudioPhrase.eP4_129_Happy_Robot12:
                {
                    return 2.352f;
                }
            // The robot sneezes range from 1.841 to 3.335. Robot1 is the longest sneeze of any
            // tier.
            case MakerAudioPhrase.eP4_130_Sneeze_Robot1:
                {
                    return 3.335f;
                }
            case MakerAudioPhrase.eP4_131_Sneeze_Robot2:
                {
                    return 1.841f;
                }
            case MakerAudioPhrase.eP4_132_Sneeze_Robot3:
                {
                    return 2.091f;
                }
            case MakerAudioPhrase.eP4_133_Sneeze_Robot4:
                {
                    return 2.102f;
                }
            // The robot annoyed phrases rise strictly with their number: 0.856, 1.338, 1.651,
            // 1.997.
            case MakerAudioPhrase.eP4_134_Annoyed_Robot1:
                {
                    return 0.856f;
                }
            case MakerAudioPhrase.eP4_135_Annoyed_Robot2:
                {
                    return 1.338f;
                }
            case MakerAudioPhrase.eP4_136_Annoyed_Robot3:
                {
                    return 1.651f;
                }
            case MakerAudioPhrase.eP4_137_Annoyed_Robot4:
                {
                    return 1.997f;
                }
            // The robot sad phrases range from 1.11 to 2.109.
            case MakerAudioPhrase.eP4_138_Sad_Robot1:
                {
                    return 2.109f;
                }
            case MakerAudioPhrase.eP4_139_Sad_Robot2:
                {
                    return 1.362f;
                }
            case MakerAudioPhrase.eP4_140_Sad_Robot3:
                {
                    return 1.11f;
                }
            case MakerAudioPhrase.eP4_141_Sad_Robot4:
                {
                    return 1.694f;
                }
            // The robot grumpy phrases also rise strictly with their number: 2.431, 2.68, 2.732,
            // 3.671.
            case MakerAudioPhrase.eP4_142_Grumpy_Robot1:
                {
                    return 2.431f;
                }
            case MakerAudioPhrase.eP4_143_Grumpy_Robot2:
                {
                    return 2.68f;
                }
            case MakerAudioPhrase.eP4_144_Grumpy_Robot3:
                {
                    return 2.732f;
                }
            case MakerAudioPhrase.eP4_145_Grumpy_Robot4:
                {
                    return 3.671f;
                }
            // Numbers 146 to 149 here hold machine sounds instead of the panting and licking of
            // the other tiers: 3.755, 2.145, 2.375 and 2.918.
            case MakerAudioPhrase.eP4_146_Modem_Robot:
                {
                    return 3.755f;
                }
            case MakerAudioPhrase.eP4_147_Radio_Robot:
                {
                    return 2.145f;
                }
            case MakerAudioPhrase.eP4_148_Computer_Robot:
                {
                    return 2.375f;
                }
            case MakerAudioPhrase.eP4_149_Printer_Robot:
                {
                    return 2.918f;
                }
            // The robot excited phrases range from 1.409 (Robot8) to 3.975 (Robot4). Robot2
            // repeats Radio_Robot's 2.145.
            case MakerAudioPhrase.eP4_150_ExcitedHappy_Robot1:
                {
                    return 1.941f;
                }
            case MakerAudioPhrase.eP4_151_ExcitedHappy_Robot2:
                {
                    return 2.145f;
                }
            case MakerAudioPhrase.eP4_152_ExcitedHappy_Robot3:
                {
                    return 2.106f;
                }
            case MakerAudioPhrase.eP4_153_ExcitedHappy_Robot4:
                {
                    return 3.975f;
                }
            case MakerAudioPhrase.eP4_154_ExcitedHappy_Robot5:
                {
                    return 3.679f;
                }
            case MakerAudioPhrase.eP4_155_ExcitedHappy_Robot6:
                {
                    return 3.063f;
                }
            case MakerAudioPhrase.eP4_156_ExcitedHappy_Robot7:
                {
                    return 2.365f;
                }
            case MakerAudioPhrase.eP4_157_ExcitedHappy_Robot8:
                {
                    return 1.409f;
                }
            // The robot hyper phrases rise strictly with their number: 0.96, 3.419, 3.513, 3.929.
            case MakerAudioPhrase.eP4_158_Hyper_Robot1:
                {
                    return 0.96f;
                }
            case MakerAudioPhrase.eP4_159_Hyper_Robot2:
                {
                    return 3.419f;
                }
            case MakerAudioPhrase.eP4_160_Hyper_Robot3:
                {
                    return 3.513f;
                }
            case MakerAudioPhrase.eP4_161_Hyper_Robot4:
                {
                    return 3.929f;
                }
            // The robot extreme pair is 2.87 and 5.696, the widest gap between the two extreme
            // entries of any tier.
            case MakerAudioPhrase.eP4_162_Extreme_Robot1:
                {
                    return 2.87f;
                }
            case MakerAudioPhrase.eP4_163_Extreme_Robot2:
                {
                    return 5.696f;
                }
            // The robot content phrases range from 0.811 (Robot2) to 3.16 (Robot6).
            case MakerAudioPhrase.eP4_164_Content_Robot1:
                {
                    return 0.914f;
                }
            case MakerAudioPhrase.eP4_165_Content_Robot2:
                {
                    return 0.811f;
                }
            case MakerAudioPhrase.eP4_166_Content_Robot3:
                {
                    return 2.556f;
                }
            case MakerAudioPhrase.eP4_167_Content_Robot4:
                {
                    return 2.726f;
                }
            case MakerAudioPhrase.eP4_168_Content_Robot5:
                {
                    return 1.986f;
                }
            case MakerAudioPhrase.eP4_169_Content_Robot6:
                {
                    return 3.16f;
                }
            case MakerAudioPhrase.eP4_170_Content_Robot7:
                {
                    return 2.161f;
                }
            case MakerAudioPhrase.eP4_171_Content_Robot8:
                {
                    return 2.507f;
                }
            // The robot affection phrases range from 1.322 to 3.618.
            case MakerAudioPhrase.eP4_172_Affection_Robot1:
                {
                    return 1.618f;
                }
            case MakerAudioPhrase.eP4_173_Affection_Robot2:
                {
                    return 1.322f;
                }
            case MakerAudioPhrase.eP4_174_Affection_Robot3:
                {
                    return 3.208f;
                }
            case MakerAudioPhrase.eP4_175_Affection_Robot4:
                {
                    return 3.618f;
                }
            case MakerAudioPhrase.eP4_176_Affection_Robot5:
                {
                    return 1.499f;
                }
            case MakerAudioPhrase.eP4_177_Affection_Robot6:
                {
                    return 2.742f;
                }
            case MakerAudioPhrase.eP4_178_Affection_Robot7:
                {
                    return 2.217f;
                }
            case MakerAudioPhrase.eP4_179_Affection_Robot8:
                {
                    return 2.212f;
                }
            // The robot whine phrases range from 1.283 to 3.944.
            case MakerAudioPhrase.eP4_180_Whine_Robot1:
                {
                    return 3.944f;
                }
            case MakerAudioPhrase.eP4_181_Whine_Robot2:
                {
                    return 1.837f;
                }
            case MakerAudioPhrase.eP4_182_Whine_Robot3:
                {
                    return 1.82f;
                }
            case MakerAudioPhrase.eP4_183_Whine_Robot4:
                {
                    return 1.283f;
                }
            case MakerAudioPhrase.eP4_184_Whine_Robot5:
                {
                    return 3.168f;
                }
            case MakerAudioPhrase.eP4_185_Whine_Robot6:
                {
                    return 1.802f;
                }
            case MakerAudioPhrase.eP4_186_Whine_Robot7:
                {
                    return 2.148f;
                }
            // The robot rev-up is 2.266. Numbers 188 to 190 in this tier are tire-screech phrases,
            // which rise with their number: 3.391, 4.331, 4.458.
            case MakerAudioPhrase.eP4_187_RevUp_Robot:
                {
                    return 2.266f;
                }
            case MakerAudioPhrase.eP4_188_TireScreech_Robot1_Fwd:
                {
                    return 3.391f;
                }
            case MakerAudioPhrase.eP4_189_TireScreech_Robot2_Fwd:
                {
                    return 4.331f;
                }
            case MakerAudioPhrase.eP4_190_TireScreech_Robot3_Fwd:
                {
                    return 4.458f;
                }
            // The robot spin-out is 2.588. The robot chase-tail set has only two cases, 2.402 and
            // 2.096.
            case MakerAudioPhrase.eP4_191_SpinOut_Robot:
                {
                    return 2.588f;
                }
            case MakerAudioPhrase.eP4_192_ChaseTail_Robot1:
                {
                    return 2.402f;
                }
            case MakerAudioPhrase.eP4_193_ChaseTail_Robot2:
                {
                    return 2.096f;
                }
            // The robot cases go from 193 straight to 195. Whatever phrase has no case gets the
            // 1.0 default. Numbers 195 to 198 are effect sounds: 1.941, 3.157, 1.282 and 3.995.
            case MakerAudioPhrase.eP4_195_RocketLaunch_Robot:
                {
                    return 1.941f;
                }
            case MakerAudioPhrase.eP4_196_SpaceShip_Robot:
                {
                    return 3.157f;
                }
            case MakerAudioPhrase.eP4_197_RoboticFanfare_Robot:
                {
                    return 1.282f;
                }
            case MakerAudioPhrase.eP4_198_Helicopter_Robot:
                {
                    return 3.995f;
                }
            // The robot surprised set has four cases, numbered 199 to 202, against eight in the
            // other tiers, and ranges from 1.322 to 2.25.
            case MakerAudioPhrase.eP4_199_Surprised_Robot1:
                {
                    return 2.009f;
                }
            case MakerAudioPhrase.eP4_200_Surprised_Robot2:
                {
                    return 1.322f;
                }
            case MakerAudioPhrase.eP4_201_Surprised_Robot3:
                {
                    return 2.25f;
                }
            case MakerAudioPhrase.eP4_202_Surprised_Robot4:
                {
                    return 2.226f;
                }
            // The robot shaken phrases range from 1.408 to 2.669.
            case MakerAudioPhrase.eP4_203_Shaken_Robot1:
                {
                    return 1.938f;
                }
            case MakerAudioPhrase.eP4_204_Shaken_Robot2:
                {
                    return 1.408f;
                }
            case MakerAudioPhrase.eP4_205_Shaken_Robot3:
                {
                    return 2.568f;
                }
            case MakerAudioPhrase.eP4_206_Shaken_Robot4:
                {
                    return 2.669f;
                }
            // The robot after-shaken phrases range from 1.805 to 3.231.
            case MakerAudioPhrase.eP4_207_AfterShaken_Robot1:
                {
                    return 3.231f;
                }
            case MakerAudioPhrase.eP4_208_AfterShaken_Robot2:
                {
                    return 1.955f;
                }
            case MakerAudioPhrase.eP4_209_AfterShaken_Robot3:
                {
                    return 2.191f;
                }
            case MakerAudioPhrase.eP4_210_AfterShaken_Robot4:
                {
                    return 1.805f;
                }
            // The robot crazy laugh is a single case at 5.005, with no case numbered 212 in this
            // tier.
            case MakerAudioPhrase.eP4_211_CrazyLaugh_Robot:
                {
                    return 5.005f;
                }
            // The robot confused phrases range from 1.662 to 2.526.
            case MakerAudioPhrase.eP4_213_Confused_Robot1:
                {
                    return 1.903f;
                }
            case MakerAudioPhrase.eP4_214_Confused_Robot2:
                {
                    return 1.662f;
                }
            case MakerAudioPhrase.eP4_215_Confused_Robot3:
                {
                    return 2.526f;
                }
            case MakerAudioPhrase.eP4_216_Confused_Robot4:
                {
                    return 2.209f;
                }
            // Numbers 217 to 220 are alarm-style sounds in place of the howls of the other tiers:
            // 1.932, 2.815, 3.986 and 1.414.
            case MakerAudioPhrase.eP4_217_Siren_Robot:
                {
                    return 1.932f;
                }
            case MakerAudioPhrase.eP4_218_Alarm_Robot:
                {
                    return 2.815f;
                }
            case MakerAudioPhrase.eP4_219_Ambulance_Robot:
                {
                    return 3.986f;
                }
            case MakerAudioPhrase.eP4_220_Carhorn_Robot:
                {
                    return 1.414f;
                }
            // The robot relax phrases range from 1.869 to 3.585. Robot1 and Robot2 differ by
            // 0.002.
            case MakerAudioPhrase.eP4_221_Relax_Robot1:
                {
                    return 1.871f;
                }
            case MakerAudioPhrase.eP4_222_Relax_Robot2:
                {
                    return 1.869f;
                }
            case MakerAudioPhrase.eP4_223_Relax_Robot3:
                {
                    return 3.585f;
                }
            case MakerAudioPhrase.eP4_224_Relax_Robot4:
                {
                    return 2.159f;
                }
            // The robot lazy phrases climb from 0.489 to 9.224. Robot4 is the longest value in the
            // whole table, nearly 19 times Robot1.
            case MakerAudioPhrase.eP4_225_Lazy_Robot1:
                {
                    return 0.489f;
                }
            case MakerAudioPhrase.eP4_226_Lazy_Robot2:
                {
                    return 1.08f;
                }
            case MakerAudioPhrase.eP4_227_Lazy_Robot3:
                {
                    return 6.826f;
                }
            case MakerAudioPhrase.eP4_228_Lazy_Robot4:
                {
                    return 9.224f;
                }
            // The robot EE_Animals pair is 2.706 and 1.801.
            case MakerAudioPhrase.eP4_229_EE_Animals_Robot1:
                {
                    return 2.706f;
                }
            case MakerAudioPhrase.eP4_230_EE_Animals_Robot2:
                {
                    return 1.801f;
                }
            // The robot walking phrases range from 2.768 to 6.586. Robot3 repeats Walking_Small5's
            // 3.661.
            case MakerAudioPhrase.eP4_231_Walking_Robot1:
                {
                    return 6.586f;
                }
            case MakerAudioPhrase.eP4_232_Walking_Robot2:
                {
                    return 4.463f;
                }
            case MakerAudioPhrase.eP4_233_Walking_Robot3:
                {
                    return 3.661f;
                }
            case MakerAudioPhrase.eP4_234_Walking_Robot4:
                {
                    return 4.354f;
                }
            case MakerAudioPhrase.eP4_235_Walking_Robot5:
                {
                    return 2.768f;
                }
            case MakerAudioPhrase.eP4_236_Walking_Robot6:
                {
                    return 4.992f;
                }
            case MakerAudioPhrase.eP4_237_Walking_Robot7:
                {
                    return 3.518f;
                }
            case MakerAudioPhrase.eP4_238_Walking_Robot8:
                {
                    return 4.169f;
                }
            // Every robot ouch phrase (1.146 to 1.375) is longer than any ouch phrase in P1 to P3,
            // whose longest is 0.86.
            case MakerAudioPhrase.eP4_239_Ouch_Robot1:
                {
                    return 1.198f;
                }
            case MakerAudioPhrase.eP4_240_Ouch_Robot2:
                {
                    return 1.337f;
                }
            case MakerAudioPhrase.eP4_241_Ouch_Robot3:
                {
                    return 1.375f;
                }
            case MakerAudioPhrase.eP4_242_Ouch_Robot4:
                {
                    return 1.146f;
                }
            // The robot one-ear phrases range from 1.485 to 2.69. Robot2 and Robot3 are only 0.011
            // apart.
            case MakerAudioPhrase.eP4_243_OneEar_Robot1:
                {
                    return 1.485f;
                }
            case MakerAudioPhrase.eP4_244_OneEar_Robot2:
                {
                    return 2.679f;
                }
            case MakerAudioPhrase.eP4_245_OneEar_Robot3:
                {
                    return 2.69f;
                }
            // The robot response barks are nearly uniform: four of six are 0.208, the others 0.202
            // and 0.18.
            case MakerAudioPhrase.eP4_246_ResponceBark_Robot1:
                {
                    return 0.208f;
                }
            case MakerAudioPhrase.eP4_247_ResponceBark_Robot2:
                {
                    return 0.208f;
                }
            case MakerAudioPhrase.eP4_248_ResponceBark_Robot3:
                {
                    return 0.202f;
                }
            case MakerAudioPhrase.eP4_249_ResponceBark_Robot4:
                {
                    return 0.18f;
                }
            case MakerAudioPhrase.eP4_250_ResponceBark_Robot5:
                {
                    return 0.208f;
                }
            case MakerAudioPhrase.eP4_251_ResponceBark_Robot6:
                {
                    return 0.208f;
                }
            // The robot babble phrases range from 1.54 to 3.384.
            case MakerAudioPhrase.eP4_252_Babble_Robot1:
                {
                    return 3.384f;
                }
            case MakerAudioPhrase.eP4_253_Babble_Robot2:
                {
                    return 2.677f;
                }
            case MakerAudioPhrase.eP4_254_Babble_Robot3:
                {
                    return 2.879f;
                }
            case MakerAudioPhrase.eP4_255_Babble_Robot4:
                {
                    return 1.874f;
                }
            case MakerAudioPhrase.eP4_256_Babble_Robot5:
                {
                    return 1.822f;
                }
            case MakerAudioPhrase.eP4_257_Babble_Robot6:
                {
                    return 1.54f;
                }
            case MakerAudioPhrase.eP4_258_Babble_Robot7:
                {
                    return 1.748f;
                }
            case MakerAudioPhrase.eP4_259_Babble_Robot8:
                {
                    return 2.326f;
                }
            // The robot music phrases range from 2.551 to 8.426. Robot2 is the second longest
            // value in the table, after Lazy_Robot4.
            case MakerAudioPhrase.eP4_260_Music_Robot1:
                {
                    return 2.551f;
                }
            case MakerAudioPhrase.eP4_261_Music_Robot2:
                {
                    return 8.426f;
                }
            case MakerAudioPhrase.eP4_262_Music_Robot3:
                {
                    return 3.251f;
                }
            case MakerAudioPhrase.eP4_263_Music_Robot4:
                {
                    return 2.7f;
                }
            case MakerAudioPhrase.eP4_264_Music_Robot5:
                {
                    return 4.857f;
                }
            case MakerAudioPhrase.eP4_265_Music_Robot6:
                {
                    return 4.323f;
                }
            case MakerAudioPhrase.eP4_266_Music_Robot7:
                {
                    return 4.356f;
                }
            case MakerAudioPhrase.eP4_267_Music_Robot8:
                {
                    return 4.641f;
                }
            // The robot intro phrases range from 1.702 to 2.624. Unlike P1 to P3, the fourth one
            // is not the shortest.
            case MakerAudioPhrase.eP4_268_Idle_Intro_Robot1:
                {
                    return 1.702f;
                }
            case MakerAudioPhrase.eP4_269_Idle_Intro_Robot2:
                {
                    return 2.032f;
                }
            case MakerAudioPhrase.eP4_270_Idle_Intro_Robot3:
                {
                    return 2.624f;
                }
            case MakerAudioPhrase.eP4_271_Idle_Intro_Robot4:
                {
                    return 2.284f;
                }
            // The robot explore phrases range from 1.551 (Robot07) to 5.973 (Robot01). Robot09
            // repeats Music_Robot4's 2.7.
            case MakerAudioPhrase.eP4_272_Idle_Explore_Robot01:
                {
                    return 5.973f;
                }
            case MakerAudioPhrase.eP4_273_Idle_Explore_Robot02:
                {
                    return 5.863f;
                }
            case MakerAudioPhrase.eP4_274_Idle_Explore_Robot03:
                {
                    return 3.28f;
                }
            case MakerAudioPhrase.eP4_275_Idle_Explore_Robot04:
                {
                    return 3.638f;
                }
            case MakerAudioPhrase.eP4_276_Idle_Explore_Robot05:
                {
                    return 4.828f;
                }
            case MakerAudioPhrase.eP4_277_Idle_Explore_Robot06:
                {
                    return 3.827f;
                }
            case MakerAudioPhrase.eP4_278_Idle_Explore_Robot07:
                {
                    return 1.551f;
                }
            case MakerAudioPhrase.eP4_279_Idle_Explore_Robot08:
                {
                    return 1.797f;
                }
            case MakerAudioPhrase.eP4_280_Idle_Explore_Robot09:
                {
                    return 2.7f;
                }
            case MakerAudioPhrase.eP4_281_Idle_Explore_Robot10:
                {
                    return 3.253f;
                }
            case MakerAudioPhrase.eP4_282_Idle_Explore_Robot11:
                {
                    return 3.543f;
                }
            // The robot restless phrases range from 0.554 (Robot05) to 5.346 (Robot08).
            case MakerAudioPhrase.eP4_283_Idle_Restless_Robot01:
                {
                    return 1.168f;
                }
            case MakerAudioPhrase.eP4_284_Idle_Restless_Robot02:
                {
                    return 1.034f;
                }
            case MakerAudioPhrase.eP4_285_Idle_Restless_Robot03:
                {
                    return 2.989f;
                }
            case MakerAudioPhrase.eP4_286_Idle_Restless_Robot04:
                {
                    return 1.635f;
                }
            case MakerAudioPhrase.eP4_287_Idle_Restless_Robot05:
                {
                    return 0.554f;
                }
            case MakerAudioPhrase.eP4_288_Idle_Restless_Robot06:
                {
                    return 2.608f;
                }
            case MakerAudioPhrase.eP4_289_Idle_Restless_Robot07:
                {
                    return 2.333f;
                }
            case MakerAudioPhrase.eP4_290_Idle_Restless_Robot08:
                {
                    return 5.346f;
                }
            case MakerAudioPhrase.eP4_291_Idle_Restless_Robot09:
                {
                    return 3.029f;
                }
            case MakerAudioPhrase.eP4_292_Idle_Restless_Robot10:
                {
                    return 2.238f;
                }
            // The robot hungry set has only two cases, 2.081 and 2.038.
            case MakerAudioPhrase.eP4_293_Hungry_Robot1:
                {
                    return 2.081f;
                }
            case MakerAudioPhrase.eP4_294_Hungry_Robot2:
                {
                    return 2.038f;
                }
            // After hungry the robot cases jump from 294 to 297, and only two eating cases follow,
            // 0.506 and 0.611. These are the last listed phrases.
            case MakerAudioPhrase.eP4_297_Eating_Robot1:
                {
                    return 0.506f;
                }
            case MakerAudioPhrase.eP4_298_Eating_Robot2:
                {
                    return 0.611f;
                }
            // Catches every phrase without a case, including integers cast to the enum. For
            // example, (MakerAudioPhrase)70000 gets duration 1.0 here, and GetCommands then gives
            // (ushort)(12288 | 70000) = 12656 because bits above 16 are dropped. The same 1.0 is
            // also the explicit value for Sneeze_Medium2.
            default:
                {
                    return 1.0f;
                }
        }
    }
}
