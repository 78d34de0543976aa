using System;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using System.Security.Cryptography;
using System.IO;

public static class ExtensionMethods
{
    /// <summary>
    /// When the runtime's StringBuilder has its own Clear, C# binds to that instance method and
    /// this extension is not called. Setting Length to 0 empties the builder but keeps its
    /// capacity.
    /// </summary>
    public static void Clear(this StringBuilder StringBuilder)
    {
        StringBuilder.Length = 0;
    }
}

/// <summary>
/// All callers share one end time, so a new Set replaces any pending wait.
/// </summary>
public class DefenseTimer
{
    static private float EndTime = 0.0f;

    public static void Set(float WaitTime)
    {
        // Time.time is scaled game time, so the wait stretches with Time.timeScale and stops while
        // the scale is 0.
        EndTime = Time.time + WaitTime;
    }

    /// <summary>
    /// The comparison is strict, so at exactly the end time this still returns false. Before any
    /// Set, EndTime is 0, so this is true as soon as game time passes 0.
    /// </summary>
    public static bool IsEndTime()
    {
        if (EndTime < Time.time)
            return true;

        return false;
    }
}

public class GlobalLocal
{
    private static ELANGUAGE_TYPE m_SelectLanguage;
    /// <summary>
    /// GetBuildVer fills this on its first call and returns it on every later call.
    /// </summary>
    private static StringBuilder Ver = null;

    public static ELOCAL Loacle;
    public static EPAYMENT_STORE StoreType = EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE;
    public static bool IsNotSelect = true;

    /// <summary>
    /// The result depends only on the store: Google gets GoogleLogo and every other store gets
    /// CompanyOnly.
    /// </summary>
    public static ELOGO_TYPE LogoType
    {
        get
       {
            switch (StoreType)
            {
                case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE: return ELOGO_TYPE.GoogleLogo;
                default: return ELOGO_TYPE.CompanyOnly;
            }
        }
    }

    /// <summary>
    /// This is true only for the Korea and Western locales on the Google or Apple store. Japan
    /// locales and any other store give false.
    /// </summary>
    public static bool InitPlugins
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test:          /// 한국 테스트
                case ELOCAL.Korea_ELVELIA:           /// 한국 serviec
                case ELOCAL.Korea_ELVELIA_ios_Test:  /// 한국 Apple Test
                case ELOCAL.Korea_ELVELIA_ios:       /// 한국 Apple

                case ELOCAL.Western_Test:        /// 아시아/유럽/기타 Test
                case ELOCAL.Western:             /// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:    /// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:         /// 아시아/유럽/기타 Apple
                    switch (StoreType)
                    {
                        case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:
                        case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:
                            return true;
                    }
                // A Korea or Western locale on another store reaches this break and falls through
                // to the false below.
                break;
            }

            return false;
        }
    }
    
    /// <summary>
    /// Japan and Japan_ios are not listed, so their language is fixed and SelectLanguage ignores
    /// any stored choice.
    /// </summary>
    public static bool UseSelectLanguage
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:      return true;	/// 아시아/유럽/기타 Test
                case ELOCAL.Western:           return true;	/// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:  return true;	/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:       return true;	/// 아시아/유럽/기타 Apple

                case ELOCAL.Japan_Test:        return true;	/// 일본 Test
                case ELOCAL.Japan_ios_Test:    return true;	/// 일본 Apple Test
            }

            return false;
        }
    }

    public static ELANGUAGE_TYPE DefaultLanguage { get { return GetLoaclLanguage(Loacle); } }
    /// <summary>
    /// Unlisted locales, including all Korea ones, default to Korean.
    /// </summary>
    public static ELANGUAGE_TYPE GetLoaclLanguage(ELOCAL Loacl)
    {
        switch (Loacl)
        {
            case ELOCAL.Western_Test:      return ELANGUAGE_TYPE.eng;	/// 아시아/유럽/기타 Test
            case ELOCAL.Western:           return ELANGUAGE_TYPE.eng;	/// 아시아/유럽/기타 serviec
            case ELOCAL.Western_ios_Test:  return ELANGUAGE_TYPE.eng;	/// 아시아/유럽/기타 Apple Test
            case ELOCAL.Western_ios:       return ELANGUAGE_TYPE.eng;	/// 아시아/유럽/기타 Apple

            case ELOCAL.Japan_Test:        return ELANGUAGE_TYPE.jpn;	/// 일본 Test
            case ELOCAL.Japan:             return ELANGUAGE_TYPE.jpn;	/// 일본 Service
            case ELOCAL.Japan_ios_Test:    return ELANGUAGE_TYPE.jpn;	/// 일본 Apple Test
            case ELOCAL.Japan_ios:         return ELANGUAGE_TYPE.jpn;	/// 일본 Apple
        }

        return ELANGUAGE_TYPE.kor;
    }
    /// <summary>
    /// When selection is off, this reads DefaultLanguage on each call, so a change to Loacle takes
    /// effect without calling SetSelectLanguage.
    /// </summary>
    public static ELANGUAGE_TYPE SelectLanguage
    {
        get
        {
            if (!UseSelectLanguage)
                return DefaultLanguage;
            else
                return m_SelectLanguage;
        }
    }

    /// <summary>
    /// Each call returns a new array. The order does not give the default: Western locales list kor
    /// first but DefaultLanguage is eng.
    /// </summary>
    public static ELANGUAGE_TYPE[] GetLanguageList()
    {
        switch (Loacle)
        {
            case ELOCAL.Korea_Test:         return new ELANGUAGE_TYPE[]{ ELANGUAGE_TYPE.kor };	/// 한국 테스트
            case ELOCAL.Korea_ELVELIA:          return new ELANGUAGE_TYPE[]{ ELANGUAGE_TYPE.kor };	/// 한국 serviec
            case ELOCAL.Korea_ELVELIA_ios_Test: return new ELANGUAGE_TYPE[]{ ELANGUAGE_TYPE.kor };	/// 한국 Apple Test
            case ELOCAL.Korea_ELVELIA_ios:      return new ELANGUAGE_TYPE[]{ ELANGUAGE_TYPE.kor };	/// 한국 Apple

            case ELOCAL.Western_Test:          return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.eng, ELANGUAGE_TYPE.deu, ELANGUAGE_TYPE.fra };	/// 아시아/유럽/기타 Test
            case ELOCAL.Western:               return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.eng, ELANGUAGE_TYPE.deu, ELANGUAGE_TYPE.fra };	/// 아시아/유럽/기타 serviec
            case ELOCAL.Western_ios_Test:      return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.eng, ELANGUAGE_TYPE.deu, ELANGUAGE_TYPE.fra };	/// 아시아/유럽/기타 Apple Test
            case ELOCAL.Western_ios:           return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.eng, ELANGUAGE_TYPE.deu, ELANGUAGE_TYPE.fra };	/// 아시아/유럽/기타 Apple

            case ELOCAL.Japan_Test:         return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.jpn };	/// 일본 Test
            case ELOCAL.Japan:              return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.jpn };	/// 일본 Service
            case ELOCAL.Japan_ios_Test:     return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.kor, ELANGUAGE_TYPE.jpn };	/// 일본 Apple Test
            case ELOCAL.Japan_ios:          return new ELANGUAGE_TYPE[] { ELANGUAGE_TYPE.jpn };	/// 일본 Apple
        }

        return new ELANGUAGE_TYPE[]{ ELANGUAGE_TYPE.kor };	/// 한국 serviec
    }

    /// <summary>
    /// Option is cast to ELANGUAGE_TYPE. A value of 0 or below means "no choice", so an enum member
    /// whose value is 0 or less can never be stored as an explicit pick. A value that is not in
    /// GetLanguageList falls back to DefaultLanguage and sets IsNotSelect; deu under a Japan locale
    /// is one example.
    /// </summary>
    public static void SetSelectLanguage(int Option)
    {
        // When selection is off, IsNotSelect keeps whatever value it already had.
        if (UseSelectLanguage)
        {
            if (Option <= 0)
            {
                IsNotSelect = true;
                m_SelectLanguage = DefaultLanguage;
            }
            else
            {
                bool IsSameLanguage = false;

                ELANGUAGE_TYPE[] ArrTypeLang = GetLanguageList();

                if(ArrTypeLang != null)
                {
                    for(int i = 0; i < ArrTypeLang.Length; ++i)
                    {
                        if(ArrTypeLang[i] == (ELANGUAGE_TYPE)Option)
                        {
                            IsSameLanguage = true;
                            break;
                        }
                    }
                }

                if (IsSameLanguage)
                {
                    IsNotSelect = false;
                    m_SelectLanguage = (ELANGUAGE_TYPE)Option;
                }
                else
                {
                    IsNotSelect = true;
                    m_SelectLanguage = DefaultLanguage;
                }
            }
        }
        else
            m_SelectLanguage = DefaultLanguage;
    }

    public static bool UseSelectCountry
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:      return true;	/// 아시아/유럽/기타 Test
                case ELOCAL.Western:           return true;	/// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:  return true;	/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:       return true;	/// 아시아/유럽/기타 Apple
            }

            return false;
        }
    }

    /// <summary>
    /// Korea Apple locales are not listed here and share 281 with the Western locales.
    /// </summary>
    public static uint CashAtlasID
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test:			return 282;		/// 한국 Test
                case ELOCAL.Korea_ELVELIA:			return 282;		/// 한국 Service
    
                case ELOCAL.Japan_Test:			return 283;		/// 일본 Test
                case ELOCAL.Japan:				return 283;		/// 일본 Service
                case ELOCAL.Japan_ios_Test:		return 283;		/// 일본 애플 Test
                case ELOCAL.Japan_ios:			return 283;		/// 일본 애플 Service
            }

            return 281;			/// 서양 서비스
        }
    }

    /// <summary>
    /// Korea_Test and Korea_ELVELIA return the stored price unchanged. Every other locale, Korea
    /// Apple included, scales it by PriceRate per thousand. For example, Price 1000 with PriceRate
    /// 900 gives 1000 × 0.9 = 900.
    /// </summary>
    public static float GetPrice(float Price, float PriceRate)
    {
        switch (Loacle)
        {
            case ELOCAL.Korea_Test:				/// 한국 테스트
            case ELOCAL.Korea_ELVELIA:				/// 한국 serviec
            {	// 원 단위
                return Price;
            }
        }

        // USD 단위
        float fPrice = Price;
        // A PriceRate of 0 leaves the price unscaled. The product is rounded to 3 decimals as a
        // double and then narrowed back to float.
        if (PriceRate != 0)
            fPrice = (float)Math.Round(Price * (PriceRate * 0.001f), 3);
        
        return fPrice;        
    }

    /// <summary>
    /// The N0 and F2 formats use the current culture's group and decimal separators. N0 rounds to a
    /// whole number, so 1234.4 prints as "1,234" in an English culture. F2 keeps two decimals, so
    /// 0.999 prints as "1.00". Without a symbol, Korea Apple locales take the F2 path.
    /// </summary>
    public static string GetPriceText(float Price, float PriceRate, bool bCurrencySymbol = false)
    {
        if (!bCurrencySymbol)
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_Test:			/// 한국 테스트
                case ELOCAL.Korea_ELVELIA:			/// 한국 serviec

                case ELOCAL.Japan_Test:          /// 일본 Test
                case ELOCAL.Japan:               /// 일본 Service
                case ELOCAL.Japan_ios_Test:      /// 일본 애플 Test
                case ELOCAL.Japan_ios:           /// 일본 애플 Service
                    {// 원 단위 or 엔 단위
                        return string.Format("{0:N0}", GetPrice(Price, PriceRate));
                    }
            }

            // USD 단위
            return string.Format("{0:F2}", GetPrice(Price, PriceRate));
        }

        // 통화표시 추가
        switch (Loacle)
        {
            // With a symbol, Korea Apple locales join the other Korea locales under KRW, but their
            // value still comes from the scaled branch of GetPrice.
            case ELOCAL.Korea_Test:			/// 한국 테스트
            case ELOCAL.Korea_ELVELIA:			/// 한국 serviec
            case ELOCAL.Korea_ELVELIA_ios_Test:	/// 한국 Apple Test
            case ELOCAL.Korea_ELVELIA_ios:		/// 한국 Apple
                {// 원 단위
                    return string.Format("KRW {0:N0}", GetPrice(Price, PriceRate));
                }
            case ELOCAL.Western_Test:      	/// 아시아/유럽/기타 Test
            case ELOCAL.Western:           	/// 아시아/유럽/기타 serviec
            case ELOCAL.Western_ios_Test:  	/// 아시아/유럽/기타 Apple Test
            case ELOCAL.Western_ios:       	/// 아시아/유럽/기타 Apple
                {
                    return string.Format("USD {0:F2}", GetPrice(Price, PriceRate));
                }
            case ELOCAL.Japan_Test:         /// 일본 Test
            case ELOCAL.Japan:              /// 일본 Service
            case ELOCAL.Japan_ios_Test:     /// 일본 애플 Test
            case ELOCAL.Japan_ios:          /// 일본 애플 Service
                {// 엔 단위
                    return string.Format("JPY {0:N0}", GetPrice(Price, PriceRate));
                }
        }

        // Any unlisted locale is shown in USD.
        return string.Format("USD {0:F2}", GetPrice(Price, PriceRate));
    }    

    public static int LoginTitleIdx
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:	/// 아시아/유럽/기타 Test
                case ELOCAL.Western:		/// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:	/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:	/// 아시아/유럽/기타 Apple
                    return (int)EPENTA_LOGIN_TITLE_TYPE.EPENTA_LOGIN_TITLE_TYPE_LUX;

                case ELOCAL.Japan_Test:	/// 일본 Test
                case ELOCAL.Japan:	/// 일본 Service
                case ELOCAL.Japan_ios_Test:	/// 일본 Apple Test
                case ELOCAL.Japan_ios:	/// 일본 Apple
                    return (int)EPENTA_LOGIN_TITLE_TYPE.EPENTA_LOGIN_TITLE_TYPE_LORD;
            }

            return (int)EPENTA_LOGIN_TITLE_TYPE.EPENTA_LOGIN_TITLE_TYPE_NATION;
        }
    }

	/// <summary>
	/// This pairs with GameRatingId and is true exactly where that property returns 0.
	/// </summary>
	public static bool GameRating
	{
		get
		{
			switch (Loacle)		
			{
			case ELOCAL.Korea_Test:				/// 한국 테스트
			case ELOCAL.Korea_ELVELIA:				/// 한국 serviec	
			case ELOCAL.Korea_ELVELIA_ios_Test:		/// 한국 Apple Test
			case ELOCAL.Korea_ELVELIA_ios:			/// 한국 Apple
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// GetServiceUrl sends these as Type codes 1 to 3, which is each enum value plus one.
	/// </summary>
	public enum ESERVICE_TYPE
	{
		SERVICE_HELP = 0,
		SERVICE_PAYMENT,
		SERVICE_PAYMENT_CANCEL,
	}

	public static int GameRatingId
	{
		get
		{
			switch (Loacle)
			{
			case ELOCAL.Korea_Test:				/// 한국 테스트
			case ELOCAL.Korea_ELVELIA:				/// 한국 serviec
			case ELOCAL.Korea_ELVELIA_ios_Test:		/// 한국 Apple Test
			case ELOCAL.Korea_ELVELIA_ios:			/// 한국 Apple
				return 0;	// All
			}
			// Non-Korea locales get -1, which matches GameRating being false for them.
			return -1;		// All - Not use
		}
	}

    public static uint LoginTitleAtlasId
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:			/// 아시아/유럽/기타 Test
                case ELOCAL.Western:				/// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:		/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:			/// 아시아/유럽/기타 Apple
                    return 2;

                case ELOCAL.Japan_Test:			/// 일본 Test
                case ELOCAL.Japan:					/// 일본 Service	
                case ELOCAL.Japan_ios_Test:		/// 일본 Apple Test
                case ELOCAL.Japan_ios:				/// 일본 Apple
                    return 3;
            }

            // Korea locales and any unlisted locale get 1.
            return 1;
        }
    }

    public static string DumpUrl
    {
        get
        {
            // Western locales upload dumps to the west address. Every other locale, Japan
            // included, uses the kr address.
            switch (Loacle)
            {
                case ELOCAL.Western_Test:			/// 아시아/유럽/기타 Test
                case ELOCAL.Western:				/// 아시아/유럽/기타 service
                case ELOCAL.Western_ios_Test:		/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:			/// 아시아/유럽/기타 Apple
                    return  "http://west.support.example/event/cs/senddump.asp";
            }
            
            return "http://kr.support.example/event/cs/senddump.asp";
        }
    }

    public static bool OptionFacebookBtn
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:			/// 아시아/유럽/기타 Test
                case ELOCAL.Western:				/// 아시아/유럽/기타 service
                case ELOCAL.Western_ios_Test:		/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:			/// 아시아/유럽/기타 Apple
                    return true;
            }

            return false;
        }
    }
    public static bool IsOpenFirstTOSWin
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// This is false only for Western locales.
    /// </summary>
    public static bool IsFirstChannelNum
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:	/// 아시아/유럽/기타 Test
                case ELOCAL.Western:		/// 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:	/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:	/// 아시아/유럽/기타 Apple
                    return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Western and Japan locales get true, while Korea and unlisted locales get false.
    /// </summary>
    public static bool IsEnhancedBuyStoneCashShop
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:
                case ELOCAL.Western:
                case ELOCAL.Western_ios_Test:
                case ELOCAL.Western_ios:

                case ELOCAL.Japan_Test:
                case ELOCAL.Japan:
                case ELOCAL.Japan_ios_Test:
                case ELOCAL.Japan_ios:
                    return true;
            }

            return false;
        }
    }

    public static bool IsCashShopEventWinOpen
    {
        get
        {
            return true;
        }
    }

    public static bool IsVipAutoMove
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Western Android builds decide on each call from the device system language, so the result
    /// follows that setting. Korea_Test, Korea_ELVELIA and any unlisted locale give true.
    /// </summary>
    public static bool UsePaymentLog
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_ELVELIA_ios_Test:  // 한국 Apple Test
                case ELOCAL.Korea_ELVELIA_ios:       // 한국 Apple
                    {
                        return false;
                    }

                case ELOCAL.Japan_Test:         // 일본 Test
                case ELOCAL.Japan:              // 일본 Service
                case ELOCAL.Japan_ios_Test:     // 일본 Apple Test
                case ELOCAL.Japan_ios:          // 일본 Apple
                    {
                        return true;
                    }

                case ELOCAL.Western_ios_Test:   // 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:        // 아시아/유럽/기타 Apple
                    {
                        return false;
                    }

                case ELOCAL.Western_Test:       // 아시아/유럽/기타 Test
                case ELOCAL.Western:            // 아시아/유럽/기타 serviec
                    {
                        if (Application.systemLanguage == SystemLanguage.Korean)
                            return true;
                        else
                            return false;
                    }
            }

            return true;
        }
    }

    /// <summary>
    /// This has the same shape as UsePaymentLog, except that Japan locales give false here.
    /// </summary>
    public static bool UsePaymentLogWithdraw
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_ELVELIA_ios_Test:     // 한국 Apple Test
                case ELOCAL.Korea_ELVELIA_ios:          // 한국 Apple
                    {
                        return false;
                    }

                case ELOCAL.Japan_Test:         // 일본 Test
                case ELOCAL.Japan:              // 일본 Service
                case ELOCAL.Japan_ios_Test:     // 일본 Apple Test
                case ELOCAL.Japan_ios:          // 일본 Apple
                    {
                        return false;
                    }

                case ELOCAL.Western_ios_Test:
                case ELOCAL.Western_ios:
                    {
                        return false;
                    }

                case ELOCAL.Western_Test:       // 아시아/유럽/기타 Test
                case ELOCAL.Western:            // 아시아/유럽/기타 serviec
                    {
                        if (Application.systemLanguage == SystemLanguage.Korean)
                            return true;
                        else
                            return false;
                    }
            }

            return true;
        }
    }

    /// <summary>
    /// Only the Korea and Western Apple locales give false. Japan and all other locales give true.
    /// </summary>
    public static bool UseRestore        
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Korea_ELVELIA_ios_Test:     // 한국 Apple Test
                case ELOCAL.Korea_ELVELIA_ios:          // 한국 Apple
                    {
                        return false;
                    }
                case ELOCAL.Western_ios_Test:
                case ELOCAL.Western_ios:
                    {
                        return false;
                    }

                case ELOCAL.Western_Test:       // 아시아/유럽/기타 Test
                case ELOCAL.Western:            // 아시아/유럽/기타 serviec
                    {
                        return true;
                    }
            }

            return true;
        }
    }

    public static bool UseIanPoint
    {
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Japan_Test:         // 일본 Test
                case ELOCAL.Japan:              // 일본 Service
                case ELOCAL.Japan_ios_Test:     // 일본 Apple Test
                case ELOCAL.Japan_ios:          // 일본 Apple
                    {
                        return true;
                    }
            }

            return false;
        }
    }

    /// <summary>
    /// Western locales point the cash shop at the SINK category, and all others at GOODS.
    /// </summary>
    public static ECASHSHOP_CATEGORY_TYPE PointCashshopCategory
    {
        
        get
        {
            switch (Loacle)
            {
                case ELOCAL.Western_Test:       // 아시아/유럽/기타 Test
                case ELOCAL.Western:            // 아시아/유럽/기타 serviec
                case ELOCAL.Western_ios_Test:	/// 아시아/유럽/기타 Apple Test
                case ELOCAL.Western_ios:        // 아시아/유럽/기타 Apple
                    {
                        return ECASHSHOP_CATEGORY_TYPE.ECASHSHOP_CATEGORY_TYPE_SINK;
                    }
            }

            return ECASHSHOP_CATEGORY_TYPE.ECASHSHOP_CATEGORY_TYPE_GOODS;
        }
    }

    /// <summary>
    /// Western locales return the bare publisher address with no query, so Type, CharacterName,
    /// CharacterIDX and EMail are ignored for them. Only Korea and Japan get the query built below.
    /// </summary>
    public static string GetServiceUrl(ESERVICE_TYPE Type, string CharacterName, ulong CharacterIDX, string EMail)
    {
        StringBuilder StrBuilderUrl = new StringBuilder();

        switch(Loacle)
        {
            case ELOCAL.Korea_Test:			/// 한국 테스트
            case ELOCAL.Korea_ELVELIA:			/// 한국 serviec
            case ELOCAL.Korea_ELVELIA_ios_Test:	/// 한국 Apple Test
            case ELOCAL.Korea_ELVELIA_ios:		/// 한국 Apple
                StrBuilderUrl.Append("http://kr.support.example/event/cs/sendmail.asp");
                break;
            case ELOCAL.Japan_Test:         /// 일본 Test
            case ELOCAL.Japan:              /// 일본 Service
            case ELOCAL.Japan_ios_Test:     /// 일본 Apple Test
            case ELOCAL.Japan_ios:          /// 일본 Apple
                StrBuilderUrl.Append("http://jp.support.example/event/cs/sendmail.asp");
                break;
            case ELOCAL.Western_Test:		/// 아시아/유럽/기타 Test
            case ELOCAL.Western:			/// 아시아/유럽/기타 service
            case ELOCAL.Western_ios_Test:	/// 아시아/유럽/기타 Apple Test
            case ELOCAL.Western_ios:		/// 아시아/유럽/기타 Apple
                {
					StrBuilderUrl.Append("http://www.publisher.example/customer/loa");
               		return StrBuilderUrl.ToString();
                }
        }

        // Parameter values are URL-escaped, while names and separators are appended as they are.
        StrBuilderUrl.Append("?");

        StrBuilderUrl.Append("token=");
        StrBuilderUrl.Append(WWW.EscapeURL("YOUR_SERVICE_TOKEN"));

        StrBuilderUrl.Append("&Subject=");

        // Subject and Title are built the same way: interface text looked up by id, followed
        // directly by CharacterName with no separator. A Type outside the enum appends nothing and
        // leaves the value empty.
        switch (Type)
        {
            case ESERVICE_TYPE.SERVICE_HELP:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14002), CharacterName)));
                 break;
            case ESERVICE_TYPE.SERVICE_PAYMENT:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14003), CharacterName)));
                 break;
            case ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14004), CharacterName)));
                 break;
        }

        StrBuilderUrl.Append("&Type=");
        // These codes are the enum value plus one: HELP 1, PAYMENT 2, PAYMENT_CANCEL 3.
        switch (Type)
        {
            case ESERVICE_TYPE.SERVICE_HELP: StrBuilderUrl.Append(WWW.EscapeURL("1")); break;
            case ESERVICE_TYPE.SERVICE_PAYMENT: StrBuilderUrl.Append(WWW.EscapeURL("2")); break;
            case ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL: StrBuilderUrl.Append(WWW.EscapeURL("3")); break;
        }

        StrBuilderUrl.Append("&Title=");
        switch (Type)
        {
            case ESERVICE_TYPE.SERVICE_HELP:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14002), CharacterName)));
                 break;
            case ESERVICE_TYPE.SERVICE_PAYMENT:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14003), CharacterName)));
                 break;
            case ESERVICE_TYPE.SERVICE_PAYMENT_CANCEL:
                 StrBuilderUrl.Append(WWW.EscapeURL(string.Format("{0}{1}", IGlobal.DataMgr.GetInterFaceText(14004), CharacterName)));
                 break;
        }

        StrBuilderUrl.Append("&FromCharacter=");
        StrBuilderUrl.Append(WWW.EscapeURL(CharacterIDX.ToString()));

        // A null or empty EMail drops the FromMail parameter completely.
        if (!string.IsNullOrEmpty(EMail))
        {
            StrBuilderUrl.Append("&FromMail=");
            StrBuilderUrl.Append(WWW.EscapeURL(EMail));
        }

        return StrBuilderUrl.ToString();
    }

    /// <summary>
    /// The first call fixes the result. After that the cached string is returned and every argument
    /// is ignored, even a different StoreType or PatchType. The StoreType parameter hides the
    /// static field of the same name.
    /// </summary>
    public static string GetBuildVer(EPAYMENT_STORE StoreType, ECONNECT_PATCH_SERVER_TYPE PatchType, float m_AppVersion, uint BuildNumber, bool bPass)
    {
        if(Ver != null)
        {
            return Ver.ToString();
        }

        Ver = new StringBuilder();

        Ver.Append("Ver");
        switch(StoreType)
        {
            case EPAYMENT_STORE.EPAYMENT_STORE_GOOGLE:			Ver.Append("_G");					break;
            case EPAYMENT_STORE.EPAYMENT_STORE_ONESTORE:		Ver.Append("_O");					break;
            case EPAYMENT_STORE.EPAYMENT_STORE_APPLE:			Ver.Append("_A");					break;
            case EPAYMENT_STORE.EPAYMENT_STORE_CULTURELAND:		Ver.Append("_C");					break;
            // An unknown store or patch type only logs a warning. That segment is left out and the
            // string is still built.
            default:					                        Debug.LogWarning("Out of Range");   break;
        }

        // This writes two decimals in the current culture, so 1.05 gives "_1.05", and a culture
        // that uses a decimal comma writes "_1,05". For example, Google, 1.05, Korea_Test, build
        // 123 and bPass true give "Ver_G_1.05_KAT_123_P".
        Ver.AppendFormat("_{0:0.00}", m_AppVersion);

        switch(PatchType)
        {
            case ECONNECT_PATCH_SERVER_TYPE.Korea_Test:		    Ver.Append("_KAT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.KoreaELVELIA1:		    Ver.Append("_KA1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.KoreaENPIPhone_Test:Ver.Append("_KIT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.KoreaENPIPhone1:	Ver.Append("_KI1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.KoreaENPIPhone2:	Ver.Append("_KI2");						break;

            case ECONNECT_PATCH_SERVER_TYPE.Western_Test:		Ver.Append("_WT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.Western1:			Ver.Append("_WA1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.WesternIPhone_Test:	Ver.Append("_WIT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.WesternIPhone1:		Ver.Append("_WI1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.WesternIPhone2:		Ver.Append("_WI2");						break;

            case ECONNECT_PATCH_SERVER_TYPE.Japan_Test:			Ver.Append("_JT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.Japan1:				Ver.Append("_JA1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.JapanIPhone_Test:	Ver.Append("_JIT");						break;
            case ECONNECT_PATCH_SERVER_TYPE.JapanIPhone1:		Ver.Append("_JI1");						break;
            case ECONNECT_PATCH_SERVER_TYPE.JapanIPhone2:		Ver.Append("_JI2");						break;
            default:					                        Debug.LogWarning("Out of Range");   break;
        }

        Ver.AppendFormat("_{0}", BuildNumber);

        if(bPass)
        {
            Ver.Append("_P");
        }

        return Ver.ToString();
    }

    /// <summary>
    /// Both outputs start as 0 and empty. They stay that way when the signature list is empty or
    /// when anything throws, such as when not running on Android.
    /// </summary>
    public static void S1(out int hashCode, out string szHash)
    {
        hashCode = 0;
        szHash = string.Empty;

        try
        {
            AndroidJavaClass Uc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = Uc.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            string packageName = currentActivity.Call<String>("getPackageName");
            // This is the PackageManager.GET_SIGNATURES flag, which makes packageInfo.signatures
            // get filled.
            int GET_SIGNATURES = 64;
            AndroidJavaObject packageInfo = pm.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_SIGNATURES);

            AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");
            // Only the first signature is hashed.
            if (signatures.Length > 0)
            {
                using (MD5 md5 = MD5.Create())
                {
                    // The MD5 input is the signature's toCharsString text encoded with
                    // Encoding.Default, not the raw signature bytes. The output is 32 lowercase
                    // hex characters.
                    byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(signatures[0].Call<String>("toCharsString")));
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < hash.Length; i++)
                    {
                        sb.Append(hash[i].ToString("x2"));
                    }

                    szHash = sb.ToString();
                }

                // This is the Java hashCode of the same signature, and it is set only after the
                // MD5 step has completed.
                hashCode = signatures[0].Call<int>("hashCode");
            }
        }
        catch (Exception)
        {
 
        }
    }

    /// <summary>
    /// This computes SHA-1 over the file at Application.dataPath and writes it as 40 lowercase hex
    /// characters. If that path cannot be opened or read as a file, the exception is swallowed and
    /// szHash stays empty.
    /// </summary>
    public static void S2(out string szHash)
    {
        szHash = string.Empty;

        StringBuilder sb = new StringBuilder();

        try
        {
            FileStream fs = new FileStream(Application.dataPath, FileMode.Open, FileAccess.Read);
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            byte[] hash = sha.ComputeHash(fs);
            fs.Close();

            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }

            szHash = sb.ToString();
        }
        catch (Exception)
        {

        }
    }
}
