/*
 * Bit flags, each a distinct power of two from 4096 to 524288, so several can be OR-ed into one
 * value; None is zero.
 */
namespace AndroidKeyboard
{
    public enum TYPE_TEXT_FLAG
    {
        None,
        TYPE_TEXT_FLAG_CAP_CHARACTERS = 4096,
        TYPE_TEXT_FLAG_CAP_WORDS = 8192,
        TYPE_TEXT_FLAG_CAP_SENTENCES = 16384,
        TYPE_TEXT_FLAG_AUTO_CORRECT = 32768,
        TYPE_TEXT_FLAG_AUTO_COMPLETE = 65536,
        TYPE_TEXT_FLAG_MULTI_LINE = 131072,
        TYPE_TEXT_FLAG_IME_MULTI_LINE = 262144,
        TYPE_TEXT_FLAG_NO_SUGGESTIONS = 524288
    }

}
