/*
 * Converts a value between unit codes through a common intermediate: code 2 scales by 100, code 3
 * by 100/14.5, and any other code passes through unchanged. Example: 29 from code 3 to code 2
 * gives 200, then 2.
 */
using System.Linq;

namespace VelriFen.AppConcreate
{
   public class PhysicsTransform
    {
        public static double OilPaTransform(double value, int from, int to)
        {
            double v = value;
            switch (from)
            {
                case 2:
                    v = value * 100;

                    break;
                case 3:
                    v = value / 14.5 * 100;
                    break;

            }
            switch(to)
            {
                case 2:

                    return v / 100;

                case 3:

                    return v / 100* 14.5;

                
                default:

                    return v ;

            }
           

            
            }

        }
    }
