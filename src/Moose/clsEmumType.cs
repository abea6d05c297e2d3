/*
 * Nests two enums in a class with no state: button outline shapes and XP-style colour schemes
 * numbered 0 to 4.
 */
using System.Web.Services;

namespace Moose
{
    public class emunType
    {
        public emunType()
        {
        }
        public enum BtnShape
        {
            Rectangle,
            Ellipse,
        }
        public enum XPStyle
        {
            /// <summary>
            /// Explicit numbers keep each scheme's integer stable when cast to or from int.
            /// </summary>
            Default = 0,
            Blue = 1,
            OliveGreen = 2,
            Silver = 3,
            Title = 4,
        }
    }

}
