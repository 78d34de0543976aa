using UnityEngine;
using System;
using System.Runtime.InteropServices;
using PacketDef;


namespace PacketDef
{
    /* 로그인
    */
    [Serializable, StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct REQ_LOGIN
    {
        //  Header
        public PACKET_HEADER            Header;             // REC_RESLT, nLEN -> send 에서 처리


        // Body
        public ushort                     SId;                                // 선택한 서버Id
        /// <summary>
        /// ByValTStr with Ansi reserves exactly SizeConst bytes, and the last one holds the
        /// terminator, so at most 100 characters fit. Longer values are cut when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string                   szUId;                              // UniqueID.
        /// <summary>
        /// 37 bytes gives room for 36 characters plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 37)]
        public string                   szToken;                            // PUID.

        /// <summary>
        /// These fields are marshalled in declaration order, and that order must match the server's
        /// struct, so do not reorder or insert fields.
        /// </summary>
        public ushort                     Language;
        public byte                     bUserProfile;                       // 변경 프로필 여부, 0 : 변경안함 1 : 프로필 변경 신청
        public byte                     bUserPushInfo;                      // 푸쉬정보, 0 : exist, 1 : agreed, 2 : disagreed
    }

    /* 서버별 결재 상품요청
    */
    [Serializable, StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct REQ_PAYMENTPURCHASEPRODUCT
    {
        //  Header
        public PACKET_HEADER Header;                         // REC_PRODUCTPURCHASE, nLEN -> send 에서 처리


        // Body
        public ushort                     Store;                  // Store(Apple=1, Google=2, Daum=3, OneStore=4, PayApp=5)
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string                   szProductCode;          // szProductCode(Primary key of Product table)

        /// <summary>
        /// This inline buffer is 6401 bytes, so the struct is large. A receipt longer than 6400
        /// characters is truncated when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6401)]
        public string                   szPurchaseToken;        // szPurchaseToken(real token to google or apple result)

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
        public string                   szPurchaseCode;         // google purchase code

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string                   szPayload;              // payload(uuid) unique for google
    }

    /* 서버 그룹정보 요청
    */
    [Serializable, StructLayoutAttribute(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 4)]
    public struct REQ_SERVERINFO
    {
        //  Header
        public PACKET_HEADER Header;                         // REC_GROUP, nLEN -> send 에서 처리


        // Body
        public ushort                     GrpId;                          // 그룹ID(기본값 0으로 고정), 뷰어에선 SetWorld()를 사용
        /// <summary>
        /// With Pack = 4, this ushort follows GrpId with no padding.
        /// </summary>
        public ushort                     SId;                            // 서버ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string                   szUId;                          // UniqueID.
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string                   szPwd;                          // Password.

        /// <summary>
        /// Pack = 4 aligns the following int to a 4-byte boundary, so padding bytes come after
        /// OsType. Changing the field types or the Pack value shifts every later offset.
        /// </summary>
        public byte                     OsType;
        public int                      Signature;                           // Indicate for Android version (0 = no signature(editor mode), n = signature from manifest(build Mode))
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
        public string                   szSignatureHash;                 // Compare hash (android)

        /// <summary>
        /// 41 bytes holds 40 characters plus the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 41)]
        public string szAppHash;                    // Checksum files for binary assets, save string hash
    }

}
