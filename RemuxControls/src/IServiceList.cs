/*
 * Declares the character-table choices as an integer-backed enum with explicit numeric values, so
 * stored or passed numbers keep their meaning.
 */
namespace RemuxControls
{
    public enum DvbCharTable
    {
        char_table_default = 0,
        char_table_iso8859_1 = 1,
        char_table_iso8859_2 = 2,
        char_table_iso8859_3 = 3,
        char_table_iso8859_4 = 4,
        char_table_iso8859_5 = 5,
        char_table_iso8859_6 = 6,
        char_table_iso8859_7 = 7,
        char_table_iso8859_8 = 8,
        char_table_iso8859_9 = 9,
        char_table_iso8859_10 = 10,
        char_table_iso8859_11 = 11,
        /// <summary>
        /// Values jump from 11 to 13, so 12 names no member and Enum.IsDefined returns false for
        /// it.
        /// </summary>
        char_table_iso8859_13 = 13,
        char_table_iso8859_14 = 14,
        char_table_iso8859_15 = 15,
        char_table_iso10646_1 = 16,
        char_table_kcs5601 = 17,
        char_table_gb2312 = 18,
        char_table_big5_subset_iso10646_1 = 19,
        char_table_utf8 = 20,
        char_table_arib = 21,
        char_table_auto_detect = 22
    }
}
