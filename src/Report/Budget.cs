/*
 * Holds one budget line (quantity, description, unit price) and converts it to and from a single
 * string with the three fields joined by the separator.
 */
using System;
using System.Linq;

namespace EvroTra.Report
{
    [Serializable]
    public class Budget
    {

        const string separator = "|@|";
        public double Quantity = 0;
        public string Description;
        public double Unitprice = 0;

        public Budget()
        {
        }
        public Budget(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                var splitted = data.Split(new string[] { separator }, StringSplitOptions.None);
                // Any other field count keeps the defaults; an unparsable number becomes 0 because
                // TryParse sets its out value to 0 on failure.
                if (splitted.Count() == 3)
                {
                    double q;
                    double.TryParse(splitted[0], out q);
                    Quantity = q;
                    Description = splitted[1];
                    double q1;
                    double.TryParse(splitted[2], out q1);
                    Unitprice = q1;
                }
            }
        }

        public string ToDataString()
        {
            return Quantity.ToString() + separator + Description + separator + Unitprice.ToString();
        }

    }
}
