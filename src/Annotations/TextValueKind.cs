/*
 * How a member marked with TextDataAttribute is written as text: as it is, or as hexadecimal digits.
 */
namespace Annotations
{
    internal enum TextValueKind
    {
        Plain,
        AsHex
    }
}
