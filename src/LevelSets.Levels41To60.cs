/*
 * Supplies fixed level layouts for level numbers 41 to 60 as string grids that are seven cells
 * wide. The only method maps the number through a switch to an inline array literal, so all layout
 * data sits in this source and nothing is loaded, cached or shared at run time. The method never
 * reads or checks the cell strings. Splitting each cell into its letter code and count is left to
 * the caller, which also has to tell a filled grid, a zero-size grid and null apart before it
 * reads any cell.
 */
using UnityEngine;

/// <summary>
/// Holds no fields and no state. The one static method rebuilds its grid on every call, and nothing
/// is cached between calls, so a caller that looks up the same level often has to keep the result
/// itself.
/// </summary>
public partial class LevelSets {
    /// <summary>
    /// Returns the grid for level lev as a [rows, 7] array: the first index is the row and the
    /// second the column. Callers must keep three results apart. Levels 41, 42, 44, 45, 47, 48, 50
    /// to 56, 58 and 59 give a filled grid. Levels 43, 46, 49, 57 and 60 give a 0×0 grid. Any other
    /// number gives null. A cell is a block code letter, '@' and a hit count, padded with trailing
    /// spaces, and a cell of spaces only is an empty cell. "R     " is the one form with no '@' and
    /// no count, so splitting it on '@' yields a single part. Some cells carry a count of 0, and
    /// counts here run from 0 to 90. Row count differs per level, from 16 up to 64, so the height
    /// has to come from GetLength(0), never from a fixed number. Each call evaluates a new array
    /// creation expression, so the caller gets its own array and may change cells without affecting
    /// the next call for the same level.
    /// </summary>
    public static string[,] getLevels3(int lev) {
        // lev is matched only against the literal cases 41 to 60, with no offset or range
        // arithmetic. Level 41 means lev == 41 exactly, and a number with no case falls to
        // default.
        switch (lev) {
            // Level 41 has 42 rows × 7 = 294 cells. Filled bands sit at rows 1 to 8, 17 to 24 and
            // 33 to 40. They are split by empty rows 9 to 16 and 25 to 32, with rows 0 and 41
            // empty at the ends. Five cells have count 0: O@0 at (2, 3), (19, 3) and (37, 1), and
            // f@0 at (35, 4) and (39, 4). The highest count is 80, in rows 4 and 21.
            case 41:
                // The compiler takes the array size from the nested initializer, giving 42 rows by
                // 7 columns here. Every inner row must hold exactly seven strings. A row with six
                // or eight fails to compile, because a multidimensional array cannot be ragged;
                // adding or removing a whole row only changes GetLength(0).
                return new string[,] {
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "M@40  ",
              "M@40  ",
              "      ",
              "      ",
              "      ",
              "M@40  ",
              "M@40  "
            },
            {
              "M@40  ",
              "M@40  ",
              "      ",
              "O@0   ",
              "      ",
              "M@40  ",
              "M@40  "
            },
            {
              "M@40  ",
              "M@40  ",
              "      ",
              "      ",
              "      ",
              "M@40  ",
              "M@40  "
            },
            {
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  "
            },
            {
              "f@5   ",
              "f@5   ",
              "f@5   ",
              "f@5   ",
              "f@5   ",
              "f@5   ",
              "f@5   "
            },
            {
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "O@5   ",
              "n@10  ",
              "n@10  ",
              "n@10  "
            },
            {
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  "
            },
            {
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "V@40  ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@4   ",
              "c@4   ",
              "      ",
              "      ",
              "      ",
              "c@4   ",
              "n@4   "
            },
            {
              "f@4   ",
              "c@4   ",
              "      ",
              "O@0   ",
              "      ",
              "c@4   ",
              "f@4   "
            },
            {
              "n@4   ",
              "c@4   ",
              "      ",
              "      ",
              "      ",
              "c@4   ",
              "n@4   "
            },
            {
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "H@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  "
            },
            {
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "f@4   ",
              "n@4   ",
              "O@4   ",
              "n@4   ",
              "f@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "c@4   ",
              "c@4   ",
              "c@4   ",
              "c@4   ",
              "c@4   ",
              "n@4   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "g@40  ",
              "g@40  ",
              "g@40  ",
              "g@40  "
            },
            {
              "      ",
              "      ",
              "      ",
              "V@20  ",
              "n@20  ",
              "n@20  ",
              "H@5   "
            },
            {
              "      ",
              "      ",
              "      ",
              "n@20  ",
              "f@0   ",
              "c@1   ",
              "c@1   "
            },
            {
              "      ",
              "      ",
              "      ",
              "n@20  ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "O@0   ",
              "      ",
              "n@20  ",
              "      ",
              "O@20  ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "n@20  ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "n@20  ",
              "f@0   ",
              "c@1   ",
              "c@1   "
            },
            {
              "      ",
              "      ",
              "      ",
              "H@20  ",
              "n@20  ",
              "n@20  ",
              "n@20  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            }
                };

            // Level 42 has 16 rows × 7 = 112 cells: a seven-row block at rows 0 to 6, empty rows 7
            // and 8, and another seven-row block at rows 9 to 15. The only zero count is O@0 at
            // (10, 5). Counts reach 60 in the g@60 cells of the top-left corner. Unlike level 41,
            // neither the first nor the last row is empty.
            case 42:
                // Five g@60 cells form an L at (0, 2), (1, 2) and (2, 0) to (2, 2) that closes off
                // the top-left corner, where O@40 at (1, 1) sits beside three empty cells. Column
                // 2 has count 25 on every row from 9 to 15, as g or n. It separates columns 0 and
                // 1, which hold a 2×3 block of c@1 at rows 10 to 12, from columns 3 to 6. Worked
                // total for rows 0 to 6: 5 × 60 + 40 + 5 + 36 × 6 + 3 × 6 = 300 + 45 + 216 + 18 =
                // 579 hits.
                return new string[,] {
            {
              "      ",
              "      ",
              "g@60  ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "O@5   "
            },
            {
              "      ",
              "O@40  ",
              "g@60  ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "g@60  ",
              "g@60  ",
              "g@60  ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "n@6   ",
              "c@6   ",
              "n@6   ",
              "c@6   ",
              "n@6   ",
              "c@6   ",
              "n@6   "
            },
            {
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "g@45  ",
              "g@45  ",
              "g@25  ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   "
            },
            {
              "c@1   ",
              "c@1   ",
              "g@25  ",
              "n@3   ",
              "n@3   ",
              "O@0   ",
              "n@3   "
            },
            {
              "c@1   ",
              "c@1   ",
              "n@25  ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   "
            },
            {
              "c@1   ",
              "c@1   ",
              "g@25  ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   "
            },
            {
              "      ",
              "      ",
              "g@25  ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   "
            },
            {
              "O@1   ",
              "      ",
              "n@25  ",
              "n@2   ",
              "n@2   ",
              "n@2   ",
              "n@2   "
            },
            {
              "g@35  ",
              "n@35  ",
              "g@25  ",
              "c@1   ",
              "c@1   ",
              "c@1   ",
              "c@1   "
            }
                };

            // Level 43 gives the 0×0 grid described at its return, not a layout.
            case 43:
                // Returns a 0×0 grid, not null. Length, GetLength(0) and GetLength(1) are all 0,
                // so row and column loops run zero times, and any index such as [0, 0] throws
                // IndexOutOfRangeException. GetLength(1) is 0 here rather than 7, so code that
                // assumes seven columns and code that reads the width will treat this level
                // differently.
                return new string[0, 0];

            // Level 44 has 40 rows × 7 = 280 cells, with no zero counts and the highest count, 14,
            // in rows 0 and 1. Row 14 is the only empty row before rows 38 and 39. Every filled
            // cell from row 15 to row 37 has count 1. For example, rows 15 to 34 are 20 rows × 7 =
            // 140 cells, less three blanks in column 3 of rows 29 to 31, which leaves 137 cells of
            // count 1. The R cell is at (35, 0), and the last cell of that row is empty.
            case 44:
                // Counts fall by row band: 14 in rows 0 and 1, 8 in row 2, 4 in rows 3 to 8, then
                // 3 or 4 in row 9 and 1 to 3 in rows 10 to 13. Worked sum for rows 0 to 13: 196 +
                // 56 + 168 + 24 + 68 = 512 hits. Rows 15 to 37 add 152 cells of count 1, and the R
                // cell carries no count, so the level holds 664 hits in all. Column 3 of rows 10
                // to 13 is g@1 under an n@4, and columns 1 and 5 step M@3, M@2, M@2, c@1 down
                // those rows.
                return new string[,] {
            {
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  "
            },
            {
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  "
            },
            {
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   "
            },
            {
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "c@4   ",
              "c@4   ",
              "c@4   ",
              "c@4   ",
              "c@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "c@4   ",
              "c@4   ",
              "c@4   ",
              "c@4   ",
              "c@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "c@4   ",
              "n@4   ",
              "c@4   ",
              "n@4   ",
              "c@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "c@4   ",
              "n@4   ",
              "c@4   ",
              "n@4   ",
              "c@4   ",
              "n@4   "
            },
            {
              "n@3   ",
              "n@3   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@3   ",
              "n@3   "
            },
            {
              "n@3   ",
              "M@3   ",
              "n@3   ",
              "g@1   ",
              "n@3   ",
              "M@3   ",
              "n@3   "
            },
            {
              "n@3   ",
              "M@2   ",
              "n@3   ",
              "g@1   ",
              "n@3   ",
              "M@2   ",
              "n@3   "
            },
            {
              "n@3   ",
              "M@2   ",
              "n@3   ",
              "g@1   ",
              "n@3   ",
              "M@2   ",
              "n@3   "
            },
            {
              "n@3   ",
              "c@1   ",
              "n@3   ",
              "g@1   ",
              "n@3   ",
              "c@1   ",
              "n@3   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "g@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "g@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "g@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "g@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "g@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "g@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "g@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "g@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "      ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "      ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "      ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "g@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "g@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "R     ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "      "
            },
            {
              "      ",
              "n@1   ",
              "n@1   ",
              "g@1   ",
              "n@1   ",
              "n@1   ",
              "      "
            },
            {
              "      ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            }
                };

            // Level 45 has 38 rows × 7 = 266 cells. Ten cells have count 0: six f@0 in rows 1, 5
            // and 18, and four O@0 at (3, 2), (21, 3), (32, 1) and (34, 5). Rows 0 to 6 hold a 5×5
            // ring of M@50 in columns 0 to 4 around that first O@0. Column 3 holds g@50 on every
            // row from 29 to 36. Rows 7 to 13, 20, 22 to 28 and 37 are empty.
            case 45:
                // The M@50 ring is the border of a rectangle 7 rows high and 5 columns wide. That
                // is 20 cells worth 1000 hits, and the four f@0 sit at the corners of its 5×3
                // interior. Columns 5 and 6 of rows 0 to 6 hold thirteen n@3 and O@1 at (0, 6).
                // Rows 14 to 19 read the same from either end and hold 7 + 38 + 68 + 70 + 20 + 50
                // = 253 hits. In rows 29 to 36, g@50 runs along row 29 except H@8 at (29, 5), down
                // column 3, and along row 36 from column 3 to 6, and those rows hold 885 hits.
                return new string[,] {
            {
              "M@50  ",
              "M@50  ",
              "M@50  ",
              "M@50  ",
              "M@50  ",
              "n@3   ",
              "O@1   "
            },
            {
              "M@50  ",
              "f@0   ",
              "      ",
              "f@0   ",
              "M@50  ",
              "n@3   ",
              "n@3   "
            },
            {
              "M@50  ",
              "      ",
              "      ",
              "      ",
              "M@50  ",
              "n@3   ",
              "n@3   "
            },
            {
              "M@50  ",
              "      ",
              "O@0   ",
              "      ",
              "M@50  ",
              "n@3   ",
              "n@3   "
            },
            {
              "M@50  ",
              "      ",
              "      ",
              "      ",
              "M@50  ",
              "n@3   ",
              "n@3   "
            },
            {
              "M@50  ",
              "f@0   ",
              "      ",
              "f@0   ",
              "M@50  ",
              "n@3   ",
              "n@3   "
            },
            {
              "M@50  ",
              "M@50  ",
              "M@50  ",
              "M@50  ",
              "M@50  ",
              "n@3   ",
              "n@3   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "f@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "f@1   "
            },
            {
              "n@4   ",
              "n@15  ",
              "      ",
              "      ",
              "      ",
              "n@15  ",
              "n@4   "
            },
            {
              "      ",
              "M@9   ",
              "      ",
              "O@50  ",
              "      ",
              "M@9   ",
              "      "
            },
            {
              "f@20  ",
              "M@9   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "M@9   ",
              "f@20  "
            },
            {
              "n@10  ",
              "      ",
              "f@0   ",
              "      ",
              "f@0   ",
              "      ",
              "n@10  "
            },
            {
              "      ",
              "B@15  ",
              "      ",
              "B@20  ",
              "      ",
              "B@15  ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "O@0   ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "g@50  ",
              "g@50  ",
              "g@50  ",
              "g@50  ",
              "g@50  ",
              "H@8   ",
              "g@50  "
            },
            {
              "      ",
              "c@1   ",
              "f@40  ",
              "g@50  ",
              "n@5   ",
              "n@5   ",
              "n@5   "
            },
            {
              "c@1   ",
              "c@1   ",
              "c@1   ",
              "g@50  ",
              "n@5   ",
              "c@2   ",
              "n@5   "
            },
            {
              "      ",
              "O@0   ",
              "      ",
              "g@50  ",
              "c@2   ",
              "c@2   ",
              "c@2   "
            },
            {
              "      ",
              "      ",
              "      ",
              "g@50  ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "g@50  ",
              "      ",
              "O@0   ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "g@50  ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "g@50  ",
              "g@50  ",
              "g@50  ",
              "g@50  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            }
                };

            // Level 46 gives the same 0×0 grid as level 43.
            case 46:
                // Same 0×0 result as level 43: a valid array with no cells, not null.
                return new string[0, 0];

            // Level 47 has 16 rows × 7 = 112 cells. Every cell is filled except in the empty rows
            // 7 and 8, and there are no zero counts. Each row reads the same from either end, so
            // keeping that mirror means an edit at column c is matched at column 6 − c. As a
            // worked sum, rows 0 to 6 hold 246 + 206 + 246 + 76 + 246 + 206 + 246 = 1472 hits.
            case 47:
                // In rows 0 to 6, a cross of g@6 runs along row 3 and column 3, with c@40 where
                // the two meet. It splits the n@40 cells into four 3×3 quadrants, each with g@20
                // at its centre. Within rows 9 to 11 and again within rows 12 to 15, each row
                // swaps the column pattern of the row above, so the letters alternate like a
                // checkerboard. Worked sum for rows 9 to 15: 184 + 182 + 184 + 56 + 56 + 28 + 7 =
                // 697, giving 1472 + 697 = 2169 hits for the level.
                return new string[,] {
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "g@6   ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "n@40  ",
              "g@20  ",
              "n@40  ",
              "g@6   ",
              "n@40  ",
              "g@20  ",
              "n@40  "
            },
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "g@6   ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "g@6   ",
              "g@6   ",
              "g@6   ",
              "c@40  ",
              "g@6   ",
              "g@6   ",
              "g@6   "
            },
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "g@6   ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "n@40  ",
              "g@20  ",
              "n@40  ",
              "g@6   ",
              "n@40  ",
              "g@20  ",
              "n@40  "
            },
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "g@6   ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@40  ",
              "g@8   ",
              "n@40  ",
              "g@8   ",
              "n@40  ",
              "g@8   ",
              "n@40  "
            },
            {
              "g@8   ",
              "n@50  ",
              "g@8   ",
              "n@50  ",
              "g@8   ",
              "n@50  ",
              "g@8   "
            },
            {
              "n@40  ",
              "g@8   ",
              "n@40  ",
              "g@8   ",
              "n@40  ",
              "g@8   ",
              "n@40  "
            },
            {
              "n@8   ",
              "c@8   ",
              "n@8   ",
              "c@8   ",
              "n@8   ",
              "c@8   ",
              "n@8   "
            },
            {
              "c@8   ",
              "n@8   ",
              "c@8   ",
              "n@8   ",
              "c@8   ",
              "n@8   ",
              "c@8   "
            },
            {
              "n@4   ",
              "c@4   ",
              "n@4   ",
              "c@4   ",
              "n@4   ",
              "c@4   ",
              "n@4   "
            },
            {
              "c@1   ",
              "n@1   ",
              "c@1   ",
              "n@1   ",
              "c@1   ",
              "n@1   ",
              "c@1   "
            }
                };

            // Level 48 has 54 rows × 7 = 378 cells, with counts reaching 90. Empty rows are 10 to
            // 20, 26, 29 to 35, 43, 44 and 53. Zero counts appear only in O@0 at (23, 5) and (27,
            // 5). The R cell is at (52, 3), one row above the last.
            case 48:
                // The top block of rows 0 to 9 holds 48 n@90 cells, worth 4320 hits. It also holds
                // a 2×2 c@10 block at rows 4 and 5, columns 5 and 6, and column 1 runs O@8 above
                // three n@8 in rows 6 to 9. The n@90 at (28, 5) sits directly under the O@0 at
                // (27, 5). Rows 36 to 42 hold 175 + 350 + 350 + 180 + 270 + 270 + 270 = 1865 hits.
                // Rows 45 to 51 carry a single count per row and give 7 × (8 + 8 + 7 + 6 + 3 + 3 +
                // 1) = 252.
                return new string[,] {
            {
              "      ",
              "      ",
              "      ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  "
            },
            {
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  "
            },
            {
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "V@50  ",
              "      ",
              "O@90  "
            },
            {
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "c@10  ",
              "c@10  "
            },
            {
              "      ",
              "      ",
              "      ",
              "n@90  ",
              "n@90  ",
              "c@10  ",
              "c@10  "
            },
            {
              "      ",
              "O@8   ",
              "      ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  "
            },
            {
              "n@90  ",
              "n@8   ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  "
            },
            {
              "n@90  ",
              "n@8   ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  "
            },
            {
              "n@90  ",
              "n@8   ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "M@20  ",
              "M@20  ",
              "n@10  ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "M@20  ",
              "M@20  ",
              "n@10  ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "M@20  ",
              "M@20  ",
              "n@10  ",
              "      ",
              "      ",
              "O@0   ",
              "      "
            },
            {
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  "
            },
            {
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  ",
              "n@90  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "O@0   ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "n@90  ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@25  ",
              "n@25  ",
              "n@25  ",
              "n@25  ",
              "n@25  ",
              "n@25  ",
              "n@25  "
            },
            {
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  "
            },
            {
              "n@50  ",
              "n@50  ",
              "M@50  ",
              "M@50  ",
              "M@50  ",
              "n@50  ",
              "n@50  "
            },
            {
              "n@50  ",
              "n@10  ",
              "M@20  ",
              "M@20  ",
              "M@20  ",
              "n@10  ",
              "n@50  "
            },
            {
              "n@50  ",
              "n@10  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@10  ",
              "n@50  "
            },
            {
              "n@50  ",
              "c@10  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "c@10  ",
              "n@50  "
            },
            {
              "n@50  ",
              "c@10  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "c@10  ",
              "n@50  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@8   ",
              "n@8   ",
              "c@8   ",
              "n@8   ",
              "c@8   ",
              "n@8   ",
              "n@8   "
            },
            {
              "n@8   ",
              "c@8   ",
              "n@8   ",
              "c@8   ",
              "n@8   ",
              "c@8   ",
              "n@8   "
            },
            {
              "n@7   ",
              "n@7   ",
              "c@7   ",
              "n@7   ",
              "c@7   ",
              "n@7   ",
              "n@7   "
            },
            {
              "n@6   ",
              "c@6   ",
              "n@6   ",
              "c@6   ",
              "n@6   ",
              "c@6   ",
              "n@6   "
            },
            {
              "n@3   ",
              "n@3   ",
              "c@3   ",
              "n@3   ",
              "c@3   ",
              "n@3   ",
              "n@3   "
            },
            {
              "n@3   ",
              "c@3   ",
              "n@3   ",
              "c@3   ",
              "n@3   ",
              "c@3   ",
              "n@3   "
            },
            {
              "n@1   ",
              "n@1   ",
              "c@1   ",
              "n@1   ",
              "c@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "      ",
              "      ",
              "      ",
              "R     ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            }
                };

            // Level 49 gives the same 0×0 grid as level 43.
            case 49:
                // Same 0×0 result as level 43: a valid array with no cells, not null.
                return new string[0, 0];

            // Level 50 has 23 rows × 7 = 161 cells, with counts only from 1 to 5 and no zeros.
            // Empty rows 8 to 15 split the block at rows 1 to 7 from the block at rows 16 to 21,
            // and rows 0 and 22 are empty.
            case 50:
                // Every row of this grid reads the same from either end, so an edit at column c
                // needs the same edit at column 6 − c to keep that. The W cells form a T in rows 3
                // and 4: W@4 at (3, 3) stands over W@5, W@4, W@5 in columns 2 to 4 of row 4, with
                // one more W@4 at (16, 3). Worked sums: rows 1 to 7 hold 35 + 35 + 34 + 30 + 28 +
                // 29 + 28 = 219 hits and rows 16 to 21 hold 10 + 21 × 4 + 15 = 109, so 328 in all
                // over 87 filled cells.
                return new string[,] {
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@5   ",
              "n@5   ",
              "n@5   ",
              "n@5   ",
              "n@5   ",
              "n@5   ",
              "n@5   "
            },
            {
              "n@5   ",
              "f@5   ",
              "n@5   ",
              "c@5   ",
              "n@5   ",
              "f@5   ",
              "n@5   "
            },
            {
              "n@5   ",
              "n@5   ",
              "n@5   ",
              "W@4   ",
              "n@5   ",
              "n@5   ",
              "n@5   "
            },
            {
              "n@4   ",
              "c@4   ",
              "W@5   ",
              "W@4   ",
              "W@5   ",
              "c@4   ",
              "n@4   "
            },
            {
              "c@4   ",
              "c@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "c@4   ",
              "c@4   "
            },
            {
              "n@4   ",
              "c@4   ",
              "n@4   ",
              "f@5   ",
              "n@4   ",
              "c@4   ",
              "n@4   "
            },
            {
              "f@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "f@4   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "n@3   ",
              "W@4   ",
              "n@3   ",
              "      ",
              "      "
            },
            {
              "c@3   ",
              "f@3   ",
              "c@3   ",
              "n@3   ",
              "c@3   ",
              "f@3   ",
              "c@3   "
            },
            {
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   "
            },
            {
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   "
            },
            {
              "n@3   ",
              "f@3   ",
              "c@3   ",
              "n@3   ",
              "c@3   ",
              "f@3   ",
              "n@3   "
            },
            {
              "n@3   ",
              "c@1   ",
              "n@3   ",
              "c@1   ",
              "n@3   ",
              "c@1   ",
              "n@3   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            }
                };

            // Level 51 has 60 rows × 7 = 420 cells and no zero counts. The highest count, g@80, is
            // at (1, 3), and column 3 steps 80, 60, 40 down rows 1 to 3. Empty runs are rows 5 to
            // 12, 19 to 26, 34 and 42 to 49, plus the first and last rows. The R cell is at (58,
            // 3), followed by empty row 59.
            case 51:
                // Worked sums by band: rows 1 to 4 hold 200 + 180 + 160 + 70 = 610 hits. Rows 13
                // to 18 hold 38 W@8 and two g@5, so 304 + 10 = 314, with column 3 empty in rows 17
                // and 18. In rows 28 to 33, exactly one n@8 per row is replaced by g@8, at columns
                // 5, 0, 2, 6, 1 and 4, so every row there still sums to 56. The W cells of rows 50
                // to 53 number 7, 3, 3 and 1 per row. Below them, c@1 fills (54, 3), columns 2 to
                // 4 of rows 55 and 56, and (57, 3).
                return new string[,] {
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@20  ",
              "n@20  ",
              "n@20  ",
              "g@80  ",
              "n@20  ",
              "n@20  ",
              "n@20  "
            },
            {
              "n@20  ",
              "n@20  ",
              "n@20  ",
              "g@60  ",
              "n@20  ",
              "n@20  ",
              "n@20  "
            },
            {
              "n@20  ",
              "n@20  ",
              "n@20  ",
              "g@40  ",
              "n@20  ",
              "n@20  ",
              "n@20  "
            },
            {
              "g@10  ",
              "g@10  ",
              "g@10  ",
              "g@10  ",
              "g@10  ",
              "g@10  ",
              "g@10  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   "
            },
            {
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   "
            },
            {
              "W@8   ",
              "g@5   ",
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "g@5   ",
              "W@8   "
            },
            {
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "W@8   "
            },
            {
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "      ",
              "W@8   ",
              "W@8   ",
              "W@8   "
            },
            {
              "W@8   ",
              "W@8   ",
              "W@8   ",
              "      ",
              "W@8   ",
              "W@8   ",
              "W@8   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   "
            },
            {
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "g@8   ",
              "n@8   "
            },
            {
              "g@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   "
            },
            {
              "n@8   ",
              "n@8   ",
              "g@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   "
            },
            {
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "g@8   "
            },
            {
              "n@8   ",
              "g@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   "
            },
            {
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "g@8   ",
              "n@8   ",
              "n@8   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "W@8   ",
              "W@15  ",
              "W@8   ",
              "W@20  ",
              "W@8   ",
              "W@15  ",
              "W@8   "
            },
            {
              "c@8   ",
              "c@8   ",
              "c@8   ",
              "n@4   ",
              "c@8   ",
              "c@8   ",
              "c@8   "
            },
            {
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "c@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "c@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   "
            },
            {
              "n@5   ",
              "W@5   ",
              "n@5   ",
              "W@5   ",
              "n@5   ",
              "W@5   ",
              "n@5   "
            },
            {
              "n@5   ",
              "n@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "n@5   ",
              "n@5   "
            },
            {
              "n@5   ",
              "n@5   ",
              "n@5   ",
              "W@5   ",
              "n@5   ",
              "n@5   ",
              "n@5   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "c@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "c@1   ",
              "c@1   ",
              "c@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "c@1   ",
              "c@1   ",
              "c@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "c@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "      ",
              "      ",
              "      ",
              "R     ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            }
                };

            // Level 52 has 16 rows × 7 = 112 cells. Rows 7 and 8 are the only empty cells, and
            // there are no zero counts. The highest count is 22, in the four c@22 cells of row 3,
            // which alternate with W@18.
            case 52:
                // Row 0 has n@8 at column 1 but n@10 at column 5, so the rows here are not all
                // mirror images. In rows 10 to 12, columns 2 to 4, eight c@2 form a ring around
                // W@7 at (11, 3). Just outside that ring sit c@1 at (9, 3), (13, 3), (11, 1) and
                // (11, 5). Worked sums: rows 0 to 6 hold 106 + 70 + 56 + 142 + 56 × 3 = 542 hits
                // and rows 9 to 15 hold 7 + 10 + 15 + 10 + 7 + 7 + 7 = 63, so 605 in all.
                return new string[,] {
            {
              "M@20  ",
              "n@8   ",
              "M@20  ",
              "n@8   ",
              "M@20  ",
              "n@10  ",
              "M@20  "
            },
            {
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "n@10  "
            },
            {
              "c@8   ",
              "g@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "g@8   ",
              "c@8   "
            },
            {
              "c@22  ",
              "W@18  ",
              "c@22  ",
              "W@18  ",
              "c@22  ",
              "W@18  ",
              "c@22  "
            },
            {
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   "
            },
            {
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   "
            },
            {
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "n@8   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "c@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "c@2   ",
              "c@2   ",
              "c@2   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "c@1   ",
              "c@2   ",
              "W@7   ",
              "c@2   ",
              "c@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "c@2   ",
              "c@2   ",
              "c@2   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "c@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            }
                };

            // Level 53 has 34 rows × 7 = 238 cells. Empty rows are 0, 8 to 11 and 18 to 26. The
            // only zero count is F@0 at (27, 4). The cells to its right, below it and below-right,
            // (27, 5), (28, 4) and (28, 5), are empty.
            case 53:
                // W@12 at (3, 3) is ringed by eight c@6 in rows 2 to 4, columns 2 to 4. The rest
                // of rows 1 to 7 is n@6 or f@6, so those rows hold 6 × 42 + 48 = 300 hits. In rows
                // 12 to 15, columns 0 to 3 carry count 12, except W@10 at (13, 1). Columns 4 and 6
                // there carry 6, and column 5 mixes n@6 with f@12 at (12, 5) and M@12 at (13, 5)
                // and (15, 5). Columns 2 to 4 of rows 30 to 33 are all c cells, with counts 12, 6,
                // 6 and 1 by row. Rows 27 to 33 hold 338 hits.
                return new string[,] {
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "f@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "n@6   ",
              "n@6   ",
              "c@6   ",
              "c@6   ",
              "c@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "f@6   ",
              "n@6   ",
              "c@6   ",
              "W@12  ",
              "c@6   ",
              "n@6   ",
              "f@6   "
            },
            {
              "n@6   ",
              "n@6   ",
              "c@6   ",
              "c@6   ",
              "c@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "f@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@12  ",
              "f@12  ",
              "n@12  ",
              "f@12  ",
              "n@6   ",
              "f@12  ",
              "n@6   "
            },
            {
              "n@12  ",
              "W@10  ",
              "n@12  ",
              "n@12  ",
              "n@6   ",
              "M@12  ",
              "n@6   "
            },
            {
              "n@12  ",
              "n@12  ",
              "n@12  ",
              "n@12  ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "n@12  ",
              "n@12  ",
              "n@12  ",
              "n@12  ",
              "n@6   ",
              "M@12  ",
              "n@6   "
            },
            {
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   ",
              "n@6   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "W@15   ",
              "      ",
              "      ",
              "      ",
              "F@0   ",
              "      ",
              "W@15   "
            },
            {
              "n@12  ",
              "f@5   ",
              "      ",
              "      ",
              "      ",
              "      ",
              "n@12  "
            },
            {
              "n@12  ",
              "n@12  ",
              "n@12  ",
              "n@12  ",
              "n@12  ",
              "n@12  ",
              "n@12  "
            },
            {
              "n@12  ",
              "f@12  ",
              "c@12  ",
              "c@12  ",
              "c@12  ",
              "f@12  ",
              "n@12  "
            },
            {
              "n@12  ",
              "g@12  ",
              "c@6   ",
              "c@6   ",
              "c@6   ",
              "g@12  ",
              "n@12  "
            },
            {
              "n@3   ",
              "n@3   ",
              "c@6   ",
              "c@6   ",
              "c@6   ",
              "n@3   ",
              "n@3   "
            },
            {
              "n@3   ",
              "n@3   ",
              "c@1   ",
              "c@1   ",
              "c@1   ",
              "n@3   ",
              "n@3   "
            }
                };

            // Level 54 has 26 rows × 7 = 182 cells, with rows 0 and 25 empty. Zero counts appear
            // only in the three f@0 of row 2, at columns 1, 3 and 5. Each F@7, at (5, 2) and (12,
            // 4), has empty cells to its right, below and below-right, the same arrangement as the
            // F@0 in level 53. Column 3 holds c@2 from row 15 to row 23 and c@1 at row 24.
            case 54:
                // The five n@8 at (1, 2) to (1, 4), (2, 2) and (2, 4) sit above and beside the
                // middle f@0 at (2, 3). Rows 21 to 24 match rows 17 to 20 cell for cell, except
                // c@1 at (24, 3) against c@2 at (20, 3). The two bands therefore sum to 62 + 62 +
                // 66 + 62 = 252 and 251 hits. Rows 17 to 24 read the same from either end, while
                // rows 5 to 13 do not, for example g@4 at (5, 0) against n@4 at (5, 6).
                return new string[,] {
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "n@8   ",
              "n@8   ",
              "n@8   ",
              "      ",
              "      "
            },
            {
              "      ",
              "f@0   ",
              "n@8   ",
              "f@0   ",
              "n@8   ",
              "f@0   ",
              "      "
            },
            {
              "n@4   ",
              "W@4   ",
              "W@4   ",
              "W@4   ",
              "W@4   ",
              "W@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "g@4   ",
              "n@4   ",
              "F@7   ",
              "      ",
              "n@4   ",
              "c@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "n@4   ",
              "      ",
              "      ",
              "n@4   ",
              "f@4   ",
              "n@4   "
            },
            {
              "f@4   ",
              "n@4   ",
              "n@4   ",
              "g@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "c@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "g@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "n@4   ",
              "f@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "f@6   "
            },
            {
              "g@4   ",
              "c@4   ",
              "n@4   ",
              "n@4   ",
              "c@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "n@4   ",
              "c@4   ",
              "c@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "f@4   ",
              "n@4   ",
              "n@4   ",
              "F@7   ",
              "      ",
              "n@4   "
            },
            {
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "      ",
              "      ",
              "n@4   "
            },
            {
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@4   ",
              "f@15  ",
              "n@4   ",
              "c@2   ",
              "n@4   ",
              "n@4   ",
              "n@4   "
            },
            {
              "n@5   ",
              "n@5   ",
              "n@5   ",
              "c@2   ",
              "n@5   ",
              "f@5   ",
              "n@5   "
            },
            {
              "H@10  ",
              "g@10  ",
              "n@10  ",
              "c@2   ",
              "n@10  ",
              "g@10  ",
              "H@10  "
            },
            {
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "c@2   ",
              "n@10  ",
              "n@10  ",
              "n@10  "
            },
            {
              "g@10  ",
              "f@12  ",
              "n@10  ",
              "c@2   ",
              "n@10  ",
              "f@12  ",
              "g@10  "
            },
            {
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "c@2   ",
              "n@10  ",
              "n@10  ",
              "n@10  "
            },
            {
              "H@10  ",
              "g@10  ",
              "n@10  ",
              "c@2   ",
              "n@10  ",
              "g@10  ",
              "H@10  "
            },
            {
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "c@2   ",
              "n@10  ",
              "n@10  ",
              "n@10  "
            },
            {
              "g@10  ",
              "f@12  ",
              "n@10  ",
              "c@2   ",
              "n@10  ",
              "f@12  ",
              "g@10  "
            },
            {
              "n@10  ",
              "n@10  ",
              "n@10  ",
              "c@1   ",
              "n@10  ",
              "n@10  ",
              "n@10  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            }
                };

            // Level 55 has 62 rows × 7 = 434 cells, the most in this method after level 59's 448.
            // Rows 0 to 2 are all count 14 and rows 3 to 25 are all count 9. The first 26 rows
            // therefore hold 21 × 14 + 161 × 9 = 294 + 1449 = 1743 hits. The O cells carry counts
            // of only 0 or 1, with a single O@0. The R cell is at (60, 3), followed by empty row
            // 61.
            case 55:
                // Below the first band, O@1 at (35, 3) sits above a full n@40 row, a row of M@5
                // and c@5, and rows 38 to 42 built mostly from n@80. Rows 35 to 42 hold 1 + 280 +
                // 35 + 560 + 169 + 173 + 482 + 162 = 1862 hits. The eleven M@9 cells in rows 6 to
                // 23 appear at most once per row, each at a different spot. In rows 53 to 59,
                // column 3 is n@50 on every row, splitting O@0 at (56, 1) on the left from O@1 at
                // (54, 5) on the right.
                return new string[,] {
            {
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  "
            },
            {
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  "
            },
            {
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  ",
              "n@14  "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "g@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "M@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "M@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "M@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "M@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "M@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "M@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "M@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "M@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "M@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "M@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "M@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   ",
              "n@9   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "O@1   ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "M@5   ",
              "c@5   ",
              "M@5   ",
              "M@5   ",
              "M@5   ",
              "c@5   ",
              "M@5   "
            },
            {
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  "
            },
            {
              "n@80  ",
              "O@1   ",
              "n@5   ",
              "c@1   ",
              "c@1   ",
              "c@1   ",
              "n@80  "
            },
            {
              "n@80  ",
              "n@5   ",
              "n@5   ",
              "c@1   ",
              "c@1   ",
              "c@1   ",
              "n@80  "
            },
            {
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "n@80  ",
              "c@2   ",
              "n@80  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "n@80  ",
              "c@2   ",
              "n@80  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "M@8   ",
              "M@8   ",
              "M@8   ",
              "M@8   "
            },
            {
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  "
            },
            {
              "      ",
              "      ",
              "      ",
              "n@50  ",
              "      ",
              "O@1   ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "n@50  ",
              "n@3   ",
              "n@3   ",
              "n@3   "
            },
            {
              "      ",
              "O@0   ",
              "      ",
              "n@50  ",
              "n@2   ",
              "n@2   ",
              "n@2   "
            },
            {
              "c@50  ",
              "c@50  ",
              "c@50  ",
              "n@50  ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "c@1   ",
              "c@1   ",
              "c@1   "
            },
            {
              "      ",
              "      ",
              "      ",
              "R     ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            }
                };

            // Level 56 has 16 rows × 7 = 112 cells. The empty rows 7 and 8 are its only blanks,
            // and there are no zero counts. The highest count is n@60 at (1, 3). Columns are not
            // mirrored here; for example, row 2 has W@30 at column 4 against W@20 at column 2.
            case 56:
                // Worked sums: rows 0 to 6 hold 210 + 140 + 105 + 98 + 95 + 150 + 205 = 903 hits
                // and rows 9 to 15 hold 190 + 101 + 161 + 161 + 111 + 142 + 241 = 1107, so 2010 in
                // all. The twelve W cells lie in rows 2 to 5, columns 1 to 5, near c@8 at (3, 3).
                // In rows 10 to 13, the two right columns read M@40, M@8, then c@20, W@16 twice,
                // then M@40, M@8 again. Column 4 holds n@40 from row 10 to row 15.
                return new string[,] {
            {
              "g@30  ",
              "n@30  ",
              "M@30  ",
              "n@30  ",
              "M@30  ",
              "n@30  ",
              "g@30  "
            },
            {
              "c@30  ",
              "g@5   ",
              "g@5   ",
              "n@60  ",
              "g@5   ",
              "g@5   ",
              "c@30  "
            },
            {
              "g@5   ",
              "W@20  ",
              "W@20  ",
              "g@5   ",
              "W@30  ",
              "W@20  ",
              "g@5   "
            },
            {
              "g@5   ",
              "W@20  ",
              "W@20  ",
              "c@8   ",
              "W@20  ",
              "W@20  ",
              "g@5   "
            },
            {
              "n@5   ",
              "g@5   ",
              "W@15  ",
              "W@20  ",
              "W@15  ",
              "g@5   ",
              "n@30  "
            },
            {
              "n@30  ",
              "n@30  ",
              "g@5   ",
              "W@20  ",
              "g@5   ",
              "n@30  ",
              "n@30  "
            },
            {
              "g@40  ",
              "n@30  ",
              "n@30  ",
              "g@5   ",
              "n@30  ",
              "n@30  ",
              "g@40  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@20  ",
              "n@20  ",
              "n@30  ",
              "n@30  ",
              "n@30  ",
              "n@30  ",
              "n@30  "
            },
            {
              "c@3   ",
              "c@4   ",
              "c@4   ",
              "c@2   ",
              "n@40  ",
              "M@40  ",
              "M@8   "
            },
            {
              "c@3   ",
              "c@40  ",
              "c@40  ",
              "c@2   ",
              "n@40  ",
              "c@20  ",
              "W@16  "
            },
            {
              "c@3   ",
              "c@40  ",
              "c@40  ",
              "g@2   ",
              "n@40  ",
              "c@20  ",
              "W@16  "
            },
            {
              "c@3   ",
              "c@8   ",
              "c@10  ",
              "V@2   ",
              "n@40  ",
              "M@40  ",
              "M@8   "
            },
            {
              "c@3   ",
              "c@8   ",
              "c@10  ",
              "c@1   ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "c@1   ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            }
                };

            // Level 57 gives the same 0×0 grid as level 43.
            case 57:
                // Same 0×0 result as level 43: a valid array with no cells, not null.
                return new string[0, 0];

            // Level 58 has 38 rows × 7 = 266 cells. Nine cells have count 0: f@0 in columns 0, 2,
            // 4 and 6 of rows 8 and 13, and one at (25, 3). Counts reach 60 in the B@60 cells of
            // rows 7 and 12. Rows 30 to 36 have g@45 in columns 0 and 6 on every row.
            case 58:
                // Every row here reads the same from either end. Rows 12 and 13 repeat rows 7 and
                // 8 exactly, with row 10's c@20, n@20, W@20 line and f@10 at (11, 3) between them.
                // The f@0 at (25, 3) is boxed in by M@40 above, g@50 on both sides and g@50 below,
                // within rows 24 to 26, columns 2 to 4. Worked sums: rows 1 to 3 hold 92 + 103 +
                // 38 = 233 hits, rows 22 to 27 hold 28 + 80 + 188 + 140 + 190 + 100 = 726, and
                // rows 30 to 36 hold 315 + 146 + 118 + 118 + 114 + 114 + 183 = 1108.
                return new string[,] {
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "W@19  ",
              "W@18  ",
              "W@18  ",
              "W@18  ",
              "W@19  ",
              "      "
            },
            {
              "      ",
              "g@20  ",
              "W@19  ",
              "f@25  ",
              "W@19  ",
              "g@20  ",
              "      "
            },
            {
              "      ",
              "      ",
              "W@19  ",
              "      ",
              "W@19  ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "B@60  ",
              "      ",
              "      ",
              "      ",
              "B@60  ",
              "      "
            },
            {
              "f@0   ",
              "      ",
              "f@0   ",
              "      ",
              "f@0   ",
              "      ",
              "f@0   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "c@20  ",
              "n@20  ",
              "W@20  ",
              "n@20  ",
              "c@20  ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "f@10  ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "B@60  ",
              "      ",
              "      ",
              "      ",
              "B@60  ",
              "      "
            },
            {
              "f@0   ",
              "      ",
              "f@0   ",
              "      ",
              "f@0   ",
              "      ",
              "f@0   "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "g@4   ",
              "n@4   ",
              "c@4   ",
              "c@4   ",
              "c@4   ",
              "n@4   ",
              "g@4   "
            },
            {
              "      ",
              "n@20  ",
              "n@10  ",
              "f@20  ",
              "n@10  ",
              "n@20  ",
              "      "
            },
            {
              "c@4   ",
              "n@20  ",
              "g@50  ",
              "M@40  ",
              "g@50  ",
              "n@20  ",
              "c@4   "
            },
            {
              "      ",
              "n@20  ",
              "g@50  ",
              "f@0   ",
              "g@50  ",
              "n@20  ",
              "      "
            },
            {
              "      ",
              "n@20  ",
              "g@50  ",
              "g@50  ",
              "g@50  ",
              "n@20  ",
              "      "
            },
            {
              "      ",
              "n@20  ",
              "n@20  ",
              "f@20  ",
              "n@20  ",
              "n@20  ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "g@45  ",
              "g@45  ",
              "g@45  ",
              "g@45  ",
              "g@45  ",
              "g@45  ",
              "g@45  "
            },
            {
              "g@45  ",
              "f@20  ",
              "n@6   ",
              "n@4   ",
              "n@6   ",
              "f@20  ",
              "g@45  "
            },
            {
              "g@45  ",
              "n@6   ",
              "n@6   ",
              "n@4   ",
              "n@6   ",
              "n@6   ",
              "g@45  "
            },
            {
              "g@45  ",
              "n@6   ",
              "n@6   ",
              "n@4   ",
              "n@6   ",
              "n@6   ",
              "g@45  "
            },
            {
              "g@45  ",
              "c@5   ",
              "c@5   ",
              "n@4   ",
              "c@5   ",
              "c@5   ",
              "g@45  "
            },
            {
              "g@45  ",
              "c@5   ",
              "c@5   ",
              "n@4   ",
              "c@5   ",
              "c@5   ",
              "g@45  "
            },
            {
              "g@45  ",
              "g@45  ",
              "c@1   ",
              "c@1   ",
              "c@1   ",
              "g@45  ",
              "g@45  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            }
                };

            // Level 59 has 64 rows × 7 = 448 cells, the largest grid in this method, with no zero
            // counts. From row 2 to row 19, even rows hold cells only in columns 1, 3 and 5,
            // always with a c cell in column 3. The odd rows in that span are filled across all
            // seven columns. The R cell is at (62, 3), followed by empty row 63.
            case 59:
                // Column 3 of the even rows 2 to 18 holds c cells whose counts step down as 50,
                // 50, 40, 40, 40, 25, 25, 15, 15. Rows 0 to 19 hold 3355 hits in all. In rows 51
                // to 57, the W count falls by one per row from 6 to 3 and then stays at 3, with
                // g@3 at (55, 1) and (55, 5), giving 42 + 35 + 28 + 21 × 4 = 189 hits. Rows 58 to
                // 61 end with a 2×3 block of c@3 at rows 59 and 60, columns 4 to 6, above three
                // n@30 in row 61.
                return new string[,] {
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "      ",
              "M@50  ",
              "      ",
              "c@50  ",
              "      ",
              "n@50  ",
              "      "
            },
            {
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  ",
              "n@50  "
            },
            {
              "      ",
              "g@50  ",
              "      ",
              "c@50  ",
              "      ",
              "g@50  ",
              "      "
            },
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "      ",
              "n@40  ",
              "      ",
              "c@40  ",
              "      ",
              "M@40  ",
              "      "
            },
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "      ",
              "g@40  ",
              "      ",
              "c@40  ",
              "      ",
              "g@40  ",
              "      "
            },
            {
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  ",
              "n@40  "
            },
            {
              "      ",
              "M@40  ",
              "      ",
              "c@40  ",
              "      ",
              "n@40  ",
              "      "
            },
            {
              "n@25  ",
              "n@25  ",
              "n@25  ",
              "n@25  ",
              "n@25  ",
              "n@25  ",
              "n@25  "
            },
            {
              "      ",
              "g@25  ",
              "      ",
              "c@25  ",
              "      ",
              "g@25  ",
              "      "
            },
            {
              "n@30  ",
              "n@30  ",
              "n@30  ",
              "n@25  ",
              "n@30  ",
              "n@30  ",
              "n@30  "
            },
            {
              "      ",
              "g@20  ",
              "      ",
              "c@25  ",
              "      ",
              "g@20  ",
              "      "
            },
            {
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  "
            },
            {
              "      ",
              "n@20  ",
              "      ",
              "c@15  ",
              "      ",
              "M@20  ",
              "      "
            },
            {
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  "
            },
            {
              "      ",
              "g@20  ",
              "      ",
              "c@15  ",
              "      ",
              "n@20  ",
              "      "
            },
            {
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  "
            },
            {
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  ",
              "n@15  "
            },
            {
              "n@10  ",
              "      ",
              "n@5   ",
              "n@5   ",
              "n@5   ",
              "      ",
              "n@10  "
            },
            {
              "n@10  ",
              "      ",
              "c@5   ",
              "c@5   ",
              "c@5   ",
              "      ",
              "n@10  "
            },
            {
              "n@10  ",
              "      ",
              "n@10  ",
              "      ",
              "n@10  ",
              "      ",
              "n@10  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "n@60  ",
              "n@60  ",
              "n@60  ",
              "n@60  ",
              "n@60  ",
              "n@60  ",
              "n@60  "
            },
            {
              "n@60  ",
              "n@60  ",
              "      ",
              "V@10  ",
              "      ",
              "n@60  ",
              "n@60  "
            },
            {
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   "
            },
            {
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   "
            },
            {
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   "
            },
            {
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "n@3   "
            },
            {
              "c@40  ",
              "c@40  ",
              "n@3   ",
              "n@3   ",
              "n@3   ",
              "c@40  ",
              "c@40  "
            },
            {
              "n@50  ",
              "c@50  ",
              "n@6   ",
              "g@3   ",
              "n@6   ",
              "c@50  ",
              "n@50  "
            },
            {
              "n@50  ",
              "c@50  ",
              "n@6   ",
              "g@3   ",
              "n@6   ",
              "c@50  ",
              "n@50  "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            },
            {
              "W@6   ",
              "W@6   ",
              "W@6   ",
              "W@6   ",
              "W@6   ",
              "W@6   ",
              "W@6   "
            },
            {
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   ",
              "W@5   "
            },
            {
              "W@4   ",
              "W@4   ",
              "W@4   ",
              "W@4   ",
              "W@4   ",
              "W@4   ",
              "W@4   "
            },
            {
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   "
            },
            {
              "W@3   ",
              "g@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "g@3   ",
              "W@3   "
            },
            {
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   "
            },
            {
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   ",
              "W@3   "
            },
            {
              "W@2   ",
              "W@2   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   ",
              "n@1   "
            },
            {
              "W@2   ",
              "W@2   ",
              "n@1   ",
              "n@1   ",
              "c@3   ",
              "c@3   ",
              "c@3   "
            },
            {
              "W@2   ",
              "n@2   ",
              "n@1   ",
              "n@1   ",
              "c@3   ",
              "c@3   ",
              "c@3   "
            },
            {
              "n@2   ",
              "n@2   ",
              "c@1   ",
              "c@1   ",
              "n@30  ",
              "n@30  ",
              "n@30  "
            },
            {
              "      ",
              "      ",
              "      ",
              "R     ",
              "      ",
              "      ",
              "      "
            },
            {
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      ",
              "      "
            }
                };

            // Level 60 gives the same 0×0 grid as level 43. It is the highest number with a case,
            // so 61 and above return null.
            case 60:
                // Same 0×0 result as level 43: a valid array with no cells, not null.
                return new string[0, 0];

            // Every number outside 41 to 60 lands here, for example 40, 61, 0 or a negative
            // number. Null is not the same as the 0×0 grid. Reading Length or GetLength on null
            // throws NullReferenceException, while on the 0×0 grid both give 0. A caller that only
            // checks for null still receives the five 0×0 grids from this method.
            default:
                // No statement follows the switch, because every case, this one included, ends in
                // a return. A case without a return or break fails to compile, since C# forbids
                // falling through into the next label. Because lev is a plain int, every value
                // other than the twenty listed reaches this line. Giving a layout to 43, 46, 49,
                // 57 or 60 means replacing the body of its existing case, because a second label
                // with the same value in one switch does not compile.
                return null;
        }
    }
}
