using System;

namespace RoadApp
{
    /// <summary>
    /// Район карты для числа расчетных дней в году (окно интенсивности движения).
    /// </summary>
    [Serializable]
    public class NumberOfMap
    {
        public string title;
        public string comment;
        public int countDays;
        public int index;
    }
}
