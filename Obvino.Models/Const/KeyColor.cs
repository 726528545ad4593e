/*
 * Short string codes for key colors, stored in KeySpec and UserKey.
 */
namespace Obvino.Models.Const
{
    public class KeyColor
    {
        public const string ORANGE = "OR";
        public const string BLACK = "BK";
        public const string BLUE = "BE";
    }
}
