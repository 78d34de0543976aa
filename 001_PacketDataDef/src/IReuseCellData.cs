using UnityEngine;

/// <summary>
/// 순환이 가능한 스크롤뷰에서, 각 셀에 적용될 데이터에 부여해야 하는 인터페이스
/// </summary>
public interface IReuseCellData
{
    #region Property
    /// <summary>
    /// Position of the data in the full list, which stays stable while cells are recycled for other
    /// rows.
    /// </summary>
    int Index
    {
        get;
        set;
    }
    #endregion
}
