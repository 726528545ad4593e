/*
 * Declares an empty public class with no members or behavior.
 */
namespace Obvino.KeyApi.Models
{
    public class ModelsMarker
    {
    }
}
