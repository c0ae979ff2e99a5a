/*
 * A named point whose gender is one of two enum values, or null when unset.
 */
namespace RoadApp
{
    public class NdsPoint
    {
        public string Name { get; set; }

        public GenderType? Gender { get; set; }

        public NdsPoint()
        {
        }

        public enum GenderType
        {
            Female = 0,
            Male = 1
        }
    }
}
