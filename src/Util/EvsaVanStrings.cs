/*
 * Key names under which per-object values such as sizes, heights, tape, type, scale and rotation
 * are stored and read back; writer and reader must both use these constants, since a key spelled
 * any other way finds no value.
 */
namespace EvroTra.Util
{
    /// <summary>
    /// Keys of the values the objects keep in their user dictionaries.
    /// </summary>
    public static class EvsaVanStrings
    {
        public const string Cutter = "Cutter";
        public const string SizeTop = "SizeTop";
        public const string SizeBottom = "SizeBottom";
        public const string Height1 = "Height1";
        public const string Height2 = "Height2";
        public const string Height3 = "Height3";
        public const string Height4 = "Height4";
        public const string Height5 = "Height5";
        public const string Tape = "Tape";
        public const string Type = "Type";
        public const string Scale = "Scale";
        public const string Rotation = "Rotation";
        public const string GemMotherId = "GemMotherId";
    }
}
