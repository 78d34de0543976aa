/*
 * Mutually exclusive text variations spaced in steps of 16, so they fill bits 4 to 7 and never
 * overlap the TYPE_TEXT_FLAG bits; PASSWORD (128) OR NO_SUGGESTIONS (524288) gives 524416.
 */
namespace AndroidKeyboard
{
    public enum TYPE_TEXT_VARIATION
    {
        TYPE_TEXT_VARIATION_NORMAL,
        TYPE_TEXT_VARIATION_URI = 16,
        TYPE_TEXT_VARIATION_EMAIL_ADDRESS = 32,
        TYPE_TEXT_VARIATION_EMAIL_SUBJECT = 48,
        TYPE_TEXT_VARIATION_SHORT_MESSAGE = 64,
        TYPE_TEXT_VARIATION_LONG_MESSAGE = 80,
        TYPE_TEXT_VARIATION_PERSON_NAME = 96,
        TYPE_TEXT_VARIATION_POSTAL_ADDRESS = 112,
        TYPE_TEXT_VARIATION_PASSWORD = 128,
        /// <summary>
        /// Variations are not flags: this value, 144, equals PASSWORD (128) OR URI (16).
        /// </summary>
        TYPE_TEXT_VARIATION_VISIBLE_PASSWORD = 144,
        TYPE_TEXT_VARIATION_WEB_EDIT_TEXT = 160,
        TYPE_TEXT_VARIATION_FILTER = 176,
        TYPE_TEXT_VARIATION_PHONETIC = 192,
        TYPE_TEXT_VARIATION_WEB_EMAIL_ADDRESS = 208,
        TYPE_TEXT_VARIATION_WEB_PASSWORD = 224
    }
}
