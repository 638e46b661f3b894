// The map lists that DataBase held in the first scene, keyed as in src/Resources/Xml/imgInfo.xml.
namespace Host {
    /// <summary>
    /// Static tables of stage keys, grouped into one array per level or group, plus the resource
    /// paths of the two map atlases. Persistent turns each normal row into a NormalMapData, each
    /// big group and the finale list into a BigMapData, and loads both atlases. The normal tables
    /// hold three rows of three keys; each big table holds four groups, and its last group is one
    /// key shorter.
    /// </summary>
    public static class MapLists {
        public const string normalAtlas = "Atlas/Normalmap", bigAtlas = "Atlas/Bigmap";
        public static readonly string[][] deerNormal = {
            new[] { "1001", "1002", "1003" }, new[] { "1101", "1102", "1103" }, new[] { "1201", "1202", "1203" } };
        public static readonly string[][] wolfNormal = {
            new[] { "2001", "2002", "2003" }, new[] { "2101", "2102", "2103" }, new[] { "2201", "2202", "2203" } };
        public static readonly string[][] deerBig = {
            new[] { "1301", "1302", "1303", "1304", "1305" }, new[] { "1401", "1402", "1403", "1404", "1405" },
            new[] { "1501", "1502", "1503", "1504", "1505" }, new[] { "1601", "1602", "1603", "1604" } };
        public static readonly string[][] wolfBig = {
            new[] { "2301", "2302", "2303", "2304", "2305" }, new[] { "2401", "2402", "2403", "2404", "2405" },
            new[] { "2501", "2502", "2503", "2504", "2505" }, new[] { "2601", "2602", "2603", "2604" } };
        public static readonly string[] finale = { "3001", "3002" };
    }
}
