/*
 * Holds one tashkeel character together with the position it belongs at.
 */
namespace I2.Loc
{
internal class TashkeelLocation
{
    public char tashkeel;
    public int position;
}
}
