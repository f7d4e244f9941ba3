/*
 * Declares per-column filter settings, a dictionary of them with an all-selected flag, and
 * FilterSchema's fixed column positions.
 */
namespace DBFView
{
    using System;
    using System.Collections.Generic;

    public class ColumnFilter
    {
        public string name;
        public bool select;
        public string filterValue;
        public string filterOperation;
        public Type type;
    }

    public class TableFilters : Dictionary<string, ColumnFilter>
    {
        public bool allSelected = true;
    }

    static class FilterSchema
    {
        public static int select = 0;
        public static int filterOperation = 1;
        public static int filterValue = 2;
        public static int filterName = 3;
        public static int filterType = 8;
        /// <summary>
        /// DB.GetType reads a schema row's column name at position name and its .NET type at
        /// position type.
        /// </summary>
        public static int name = 0;
        public static int type = 5;
    }
}
