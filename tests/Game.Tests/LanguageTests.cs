using Xunit;

/// <summary>
/// The language choice: GlobalLocal's rules by locale, and the data bundle that GlobalValue names for it.
/// </summary>
public class LanguageTests
{
    /// <summary>
    /// A Western locale with no saved choice asks for a language (CLoginWindow.InitGame opens the language
    /// window) and meanwhile uses English; a language the locale offers is taken, one it does not offer
    /// falls back and asks again; a Japanese locale has no choice. The data bundle follows the locale.
    /// </summary>
    [Fact]
    public void LanguageChoiceFollowsTheLocale()
    {
        ELOCAL Locale = GlobalLocal.Loacle;
        try
        {
            GlobalLocal.Loacle = ELOCAL.Western;
            GlobalLocal.SetSelectLanguage(0);
            Assert.True(GlobalLocal.UseSelectLanguage && GlobalLocal.IsNotSelect);
            Assert.Equal(ELANGUAGE_TYPE.eng, GlobalLocal.SelectLanguage);

            GlobalLocal.SetSelectLanguage((int)ELANGUAGE_TYPE.deu);
            Assert.False(GlobalLocal.IsNotSelect);
            Assert.Equal(ELANGUAGE_TYPE.deu, GlobalLocal.SelectLanguage);

            GlobalLocal.SetSelectLanguage((int)ELANGUAGE_TYPE.jpn);
            Assert.True(GlobalLocal.IsNotSelect);
            Assert.Equal(ELANGUAGE_TYPE.eng, GlobalLocal.SelectLanguage);
            Assert.Equal("datafile_eng.unity3d", GlobalValue.DataBundleName);

            GlobalLocal.Loacle = ELOCAL.Japan;
            GlobalLocal.SetSelectLanguage((int)ELANGUAGE_TYPE.kor);
            Assert.False(GlobalLocal.UseSelectLanguage);
            Assert.Equal(ELANGUAGE_TYPE.jpn, GlobalLocal.SelectLanguage);
            Assert.Equal("datafile_jpn.unity3d", GlobalValue.DataBundleName);
        }
        finally
        {
            GlobalLocal.Loacle = Locale;
            GlobalLocal.SetSelectLanguage(0);
        }
    }
}
