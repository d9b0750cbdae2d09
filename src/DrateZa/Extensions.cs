/*
 * Rounds a value toward zero to a multiple of one twentieth of its power-of-ten magnitude, for
 * axis labels.
 */
namespace DrateZa
{
    public static class Extensions
    {
        // Округляет число с учетом "доброго" округленного десятка для надписей для осей.
        public static double NiceNumber(this double val, bool ceil = false)
        {
            if (val == 0)
                return val;

            var abs = val < 0 ? -val : val;
            double magnitude = 1;
            if (abs > 1)
            {
                while (abs / magnitude > 1)
                    magnitude *= 10;
            }
            else
            {
                while (abs / magnitude < 1)
                    magnitude /= 10;
            }

            // Example: 237 gives magnitude 1000 and step 50, so the result is 200, or 250 with
            // ceil; ceil adds a step even to an exact multiple.
            var niceStep = magnitude / 20;
            abs = abs - abs % niceStep + (ceil ? niceStep : 0);
            if (val < 0)
                abs = -abs;
            return abs;
        }
    }
}
