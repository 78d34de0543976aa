/*
 * Android soft-keyboard settings: how the window reacts when the keyboard opens, and input class,
 * variation and flag values that match Android's InputType constants.
 */
using UnityEngine;

namespace AndroidKeyboard
{
    public enum InputAdjustType
    {
        SOFT_INPUT_ADJUST_PAN,
        SOFT_INPUT_ADJUST_RESIZE,
    }

    public enum KeyboardClass
    {
        TYPE_CLASS_TEXT = 1,      // Basic Text
        TYPE_CLASS_NUMBER = 2,    // Numeric Only	
        TYPE_CLASS_PHONE = 3,     // Phone Call
        TYPE_CLASS_DATETIME = 4,  // Date/Time 
    }

    public enum TYPE_NUMBER_FLAG
    {
        /// <summary>
        /// None and TYPE_NUMBER_VARIATION_NORMAL are both 0, so they are one value, and a check for
        /// None also matches NORMAL.
        /// </summary>
        None = 0,

        TYPE_NUMBER_VARIATION_NORMAL = 0,   // Plain numeric text.   	(Normal) 
        TYPE_NUMBER_VARIATION_PASSWORD = 16,// Numeric password.        (Password)
        /// <summary>
        /// The signed and decimal flags are separate bits, so an int can carry them with a
        /// variation, e.g. 16 | 4096 = 4112.
        /// </summary>
        TYPE_NUMBER_FLAG_SIGNED = 4096,
        TYPE_NUMBER_FLAG_DECIMAL = 8192,
    }

    public enum TYPE_DATETIME_VARIATION
    {
        TYPE_DATETIME_VARIATION_NORMAL = 0,
        TYPE_DATETIME_VARIATION_DATE = 16, // Date
        TYPE_DATETIME_VARIATION_TIME = 32, // Time

    }
}
