/*
 * Builds a 49-by-5 table of ushort response codes for a chosen personality, lets callers rewrite
 * whole rows of it, and turns it into a flat byte array. The constructor gets a freshly allocated
 * hard-coded matrix from TemplatePIM, and that array is the instance's only state. The two
 * SetInteractionResponse overloads and ClearInteractionResponse each overwrite one full row,
 * chosen by the interaction's enum value, with a single value in all five command columns.
 * GetByteArray reads the current contents whenever it is called, so its output includes every row
 * edit made before the call.
 */
using System;

/// Provides functions to create a PIM appropriate for each personality.
/// A PIM represents an NxM matrix, where we have I interactions, and C commands, for [I,C]  
/// This matrix is represented by a 2d array of ushort values, since some responses
/// do not fit in a single byte. Each element is written out as two bytes, low byte first.
/// Interaction and Commands are assigned values by Enum and act as the index for the PIM.  There is side effect
/// of this method that it depends upon MakerToyInteractions and MakerCommands.  PIM initialization should be
/// ignorant of code validation.

public class MakerToyPIM
{
    /// <summary>
    /// Marks a cell with no response; ClearInteractionResponse writes it. Every template also uses
    /// 255 for empty cells.
    /// </summary>
    public const ushort NULL_RESPONSE = 255;

    /// <summary>
    /// Rows are indexed by the interaction's integer value and columns by command index 0 to 4. The
    /// constructor assigns the array once, and the row-editing methods change it in place.
    /// </summary>
    private ushort[,] pim;

    /// constructor accepting the personality, defaulting to a medium dog.
    /// @param personality - the personality of the firmware the pim is destined for.
    public MakerToyPIM(MakerPersonality personality=MakerPersonality.DOG_MEDIUM)
    {
        // TemplatePIM creates a new array with new on every call, so two instances never share a
        // matrix, and editing one instance leaves the others unchanged.
        pim = TemplatePIM(personality);
    }

    /// Wmap the response for each of the 5 commands for the given interaction
    /// to the given output.
    public void SetInteractionResponse(MakerToyInteraction interaction, MakerResponseBucket response)
    {
        // The enum's underlying value is used directly as the row number, with no range check. A
        // value outside 0 to 48 makes the array access below throw IndexOutOfRangeException.
        int interactionIndex = (int) interaction;
        // Five matches the second dimension of every template, so the loop covers the whole row.
        // If the templates change width, this count has to change with them.
        int commandCount = 5; 
        for (int command = 0; command < commandCount; command++)
        {
            // Only the response's numeric value is stored. Nothing in the cell records which of
            // the two enum types it came from, so both overloads can write the same codes.
            pim[interactionIndex,command] = (ushort) response;
        }
    }

    /// Wmap the response for each of the 5 commands for the given interaction
    /// to the given output.
    public void SetInteractionResponse(MakerToyInteraction interaction, MakerCodingBucketSlot response)
    {
        // This has the same row lookup and range behaviour as the MakerResponseBucket overload.
        // Only the enum type of the value written differs.
        int interactionIndex = (int) interaction;
        int commandCount = 5;
        for (int command = 0; command < commandCount; command++)
        {
            // A MakerCodingBucketSlot value lands in the same ushort cells as a
            // MakerResponseBucket, converted to ushort by its underlying number.
            pim[interactionIndex,command] = (ushort) response;
        }
    }

    /// Clear the pim for a given interaction
    public void ClearInteractionResponse(MakerToyInteraction interaction)
    {
        // As in the setters, an interaction value outside the matrix's 49 rows throws instead of
        // being ignored.
        int interactionIndex = (int) interaction;
        int commandCount = 5; 
        for (int command = 0; command < commandCount; command++)
        {
            // This resets all 5 command columns of the row.
            pim[interactionIndex,command] = NULL_RESPONSE;
        }
    }

    /// Get a byte representation of the structure where each element is written
    /// as two bytes. @return - a byteArray representation of the pim
    public byte[] GetByteArray()
    {
        // For every template this is 49, the number of interaction rows.
        int interactions = pim.GetLength(0);
        // For every template this is 5, the number of command columns.
        int commands = pim.GetLength(1);


        // Two bytes per cell gives 49 * 5 * 2 = 490 bytes for any template-built matrix.
        byte[] byteArray = new byte[ commands * interactions * 2];

        // The outer loop runs over rows, so the output is row-major: all five commands of
        // interaction 0, then interaction 1, and so on.
        for (int i=0;i< interactions; i++)
        {
            for (int j=0; j < commands; j++)
            {
                // The byte offset of cell (i, j) is its flat row-major position times two. For
                // example, i = 1 and j = 2 gives (1 * 5 + 2) * 2 = 14, so that cell occupies bytes
                // 14 and 15.
                int index = (i * commands + j) * 2;
                // BitConverter.GetBytes on a ushort returns exactly two bytes in the host's byte
                // order. On little-endian hosts, which BitConverter.IsLittleEndian reports, a
                // value of 300 (0x012C) comes out as 0x2C then 0x01.
                byte[] bytes = BitConverter.GetBytes(pim[i, j]);
                // Copying both bytes keeps values above 255 intact. Those values could not fit in
                // one byte per cell.
                Array.Copy(bytes, 0, byteArray, index, 2); // Copy 2 bytes
            }
        }
        return byteArray;
    }

    /// Get a templated value for the PIM based on the personality.
    private ushort[,] TemplatePIM(MakerPersonality personality)
    {
        // C# matches case labels by value, not by where they appear. Putting default before
        // DOG_SMALL and ROBOT does not stop those two personalities from reaching their own cases
        // below.
        switch (personality) {
            case MakerPersonality.DOG_BIG:
                // Because the initializer declares [49, 5], the compiler rejects it unless it has
                // exactly 49 rows of 5 values. The same check applies to every template.
                return new ushort[49, 5] {
                    { 255, 255, 255, 255, 255},
                    { 255, 255, 255, 255, 255},
                    {25, 25, 25, 25, 25},
                    {29, 29, 29, 29, 29},
                    {33, 33, 33, 33, 33},
                    {37, 37, 37, 37, 37},
                    {41, 41, 41, 41, 41},
                    {45, 45, 45, 45, 45},
                    {21, 21, 21, 21, 21},
                    {74, 154, 90, 74, 90},
                    {110, 110, 110, 114, 150},
                    {114, 114, 114, 86, 114},
                    {52, 255, 255, 255, 52},
                    {55, 255, 255, 255, 55},
                    {174, 174, 255, 255, 255},
                    {106, 106, 106, 106, 106},
                    {170, 255, 255, 255, 255},
                    {66, 66, 66, 166, 66},
                    {78, 78, 78, 166, 78},
                    {86, 86, 82, 166, 82},
                    {70, 94, 70, 94, 70},
                    {66, 98, 98, 98, 98},
                    {102, 102, 102, 102, 102},
                    {255, 255, 158, 158, 255},
                    {134, 134, 255, 255, 255},
                    {255, 66, 110, 114, 162},
                    {255, 110, 162, 150, 110},
                    {198, 154, 154, 150, 134},
                    {202, 110, 82, 78, 150},
                    {206, 206, 206, 82, 206 },
                    {62, 62, 62, 62, 62},
                    {255, 255, 255, 255, 255},
                    {17, 17, 17, 17, 17},
                    {58, 58, 58, 58, 58},
                    {62, 62, 62, 62, 62},
                    {118, 255, 255, 255, 255},
                    {122, 255, 255, 255, 255},
                    {126, 255, 255, 255, 255},
                    {130, 255, 255, 255, 255},
                    {138, 138, 138, 138, 138},
                    {142, 142, 142, 142, 142},
                    {146, 146, 146, 146, 146},
                    {178, 178, 178, 178, 178},
                    {182, 182, 182, 182, 182},
                    {186, 186, 186, 186, 186},
                    {190, 190, 190, 190, 190},
                    {194, 194, 194, 194, 194},
                    {218, 218, 218, 218, 218},
                    {307, 010, 255, 255, 255}};
            // Any personality other than DOG_BIG, DOG_SMALL and ROBOT gets this table, including
            // the constructor's default DOG_MEDIUM.
            default:
                // This table fills the same rows and columns with 255 as the DOG_BIG table, so
                // clearing or setting a row affects the same interactions under either
                // personality.
                return new ushort[49, 5] {
                    { 255, 255, 255, 255, 255},
                    { 255, 255, 255, 255, 255},
                    {24, 24, 24, 24, 24},
                    {28, 28, 28, 28, 28},
                    {32, 32, 32, 32, 32},
                    {36, 36, 36, 36, 36},
                    {40, 40, 40, 40, 40},
                    {44, 44, 44, 44, 44},
                    {20, 20, 20, 20, 20},
                    {73, 153, 89, 73, 89},
                    {109, 109, 109, 113, 149},
                    {113, 113, 113, 85, 113},
                    {51, 255, 255, 255, 51},
                    {54, 255, 255, 255, 54},
                    {173,173, 255, 255, 255},
                    {105, 105, 105, 105, 105},
                    {169, 255, 255, 255, 255},
                    {65, 65, 65, 165, 65},
                    {77, 77, 77, 165, 77},
                    {85, 85, 81, 165, 81},
                    {69, 93, 69, 93, 69},
                    {97, 97, 97, 97, 97},
                    {101, 101, 101, 101, 101},
                    {255, 255, 157, 157, 255},
                    {133, 133, 255, 255, 255},
                    {255, 65, 109, 113, 161},
                    {255, 109, 161, 149, 109},
                    {197, 153, 153, 149, 133},
                    {201, 109, 81, 77, 149},
                    {205, 205, 205, 81, 205 },
                    {61, 61, 61, 61, 61},
                    {255, 255, 255, 255, 255},
                    {16, 16, 16, 16, 16},
                    {57, 57, 57, 57, 57},
                    {61, 61, 61, 61, 61},
                    {117, 255, 255, 255, 255},
                    {121, 255, 255, 255, 255},
                    {125, 255, 255, 255, 255},
                    {129, 255, 255, 255, 255},
                    {137, 137, 137, 137, 137},
                    {141, 141, 141, 141, 141},
                    {145, 145, 145, 145, 145},
                    {177, 177, 177, 177, 177},
                    {181, 181, 181, 181, 181},
                    {185, 185, 185, 185, 185},
                    {189, 189, 189, 189, 189},
                    {193, 193, 193, 193, 193},
                    {217, 217, 217, 217, 217},
                    {259, 028, 255, 255, 255}};

            // This case is still reached for DOG_SMALL even though it follows default in the
            // source.
            case MakerPersonality.DOG_SMALL:
                return new ushort[49, 5] {
                    { 255, 255, 255, 255, 255},
                    { 255, 255, 255, 255, 255},
                    {23, 23, 23, 23, 23},
                    {27, 27, 27, 27, 27},
                    {31, 31, 31, 31, 31},
                    {35, 35, 35, 35, 35},
                    {39, 39, 39, 39, 39},
                    {43, 43, 43, 43, 43},
                    {19, 19, 19, 19, 19},
                    {72, 152, 88, 72, 88},
                    {108, 108, 108, 112, 148},
                    {112, 112, 112, 84, 112},
                    {50, 255, 255, 255, 50},
                    {53, 255, 255, 255, 53},
                    {172,172, 255, 255, 255},
                    {68, 104, 68, 104, 68},
                    {168, 255, 255, 255, 255},
                    {64, 64, 64, 164, 64},
                    {76, 76, 76, 164, 76},
                    {84, 84, 80, 164, 80},
                    {68, 92, 68, 92, 68},
                    {64, 96, 96, 96, 96},
                    {100, 100, 100, 100, 100},
                    {255, 255, 156, 156, 255},
                    {132, 132, 255, 255, 255},
                    {255, 64, 108, 112, 160},
                    {255, 108, 160, 148, 108},
                    {196, 152, 152, 148, 132},
                    {200, 108, 80, 76, 148},
                    {204, 204, 204, 80, 204 },
                    {60, 60, 60, 60, 60},
                    {255, 255, 255, 255, 255},
                    {15, 15, 15, 15, 15},
                    {56, 56, 56, 56, 56},
                    {60, 60, 60, 60, 60},
                    {116, 255, 255, 255, 255},
                    {120, 255, 255, 255, 255},
                    {124, 255, 255, 255, 255},
                    {128, 255, 255, 255, 255},
                    {136, 136, 136, 136, 136},
                    {140, 140, 140, 140, 140},
                    {144, 144, 144, 144, 144},
                    {176, 176, 176, 176, 176},
                    {180, 180, 180, 180, 180},
                    {184, 184, 184, 184, 184},
                    {188, 188, 188, 188, 188},
                    {192, 192, 192, 192, 192},
                    {216, 216, 216, 216, 216},
                    {211, 086, 255, 255, 255}};

            // ROBOT also has its own case, so it never falls into the default table.
            case MakerPersonality.ROBOT:
                // Values written with leading zeros, such as 026 or 087, are ordinary decimal
                // numbers, because C# has no octal integer literals. The leading zero does not
                // change the stored value.
                return new ushort[49, 5] {
                    { 255, 255, 255, 255, 255},
                    { 255, 255, 255, 255, 255},
                    {026,026,026,026,026},
                    {030,030,030,030,030},
                    {034,034,034,034,034},
                    {038,038,038,038,038},
                    {042,042,042,042,042},
                    {046,046,046,046,046},
                    {255,255,255,255,255},
                    {075,155,091,075,091},
                    {111,111,111,115,151},
                    {115,115,115,087,115},
                    {151,255,255,255,151},
                    {151,255,255,255,151},
                    {175,175,255,255,255},
                    {47,47,107,107,107},
                    {171,255,255,255,255},
                    {49,49,67,167,67},
                    {79,79,79,167,79},
                    {87,87,83,167,83},
                    {48,48,95,95,95},
                    {99,99,99,99,99},
                    {103,103,103,103,103},
                    {255,255,159,159,255},
                    {135,135,255,255,255},
                    {255,67,111,115,163},
                    {255,111,163,151,111},
                    {199,199,199,151,135},
                    {203,111,83,79,151},
                    {207,207,207,83,207 },
                    {63,63,63,63,63},
                    {255,255,255,255,255},
                    {018,018,018,018,018},
                    {059,059,059,059,059},
                    {063,063,063,063,063},
                    {119,255,255,255,255},
                    {123,255,255,255,255},
                    {127,255,255,255,255},
                    {131,255,255,255,255},
                    {139,139,139,139,139},
                    {143,143,143,143,143},
                    {147,147,147,147,147},
                    {179,179,179,179,179},
                    {183,183,183,183,183},
                    {187,187,187,187,187},
                    {191,191,191,191,191},
                    {195,195,195,195,195},
                    {219,219,219,219,219},
                    {142,060,255,255,255}};
        }       
    }
}
