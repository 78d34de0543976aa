/*
 * Holds a booty definition and owning window for one reusable cell; Index is fixed at 0.
 */
using System;

public class CAstradata : IReuseCellData
{

    public SBootyDEF? m_BootyDef;
    public CAstraWindow m_Win;

    public int Index
    {
        get
        {
            return 0;
        }
        set
        {

        }
    }
}
