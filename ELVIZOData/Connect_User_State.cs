using System;

namespace ELVIZOData
{
    /// <summary>
    /// Value type, so a copy taken from a collection must be stored back for changes to persist.
    /// </summary>
    public struct Connect_User_State
    {
        /// <summary>
        /// 用户/终端索引
        /// </summary>
        public string UserID;

        /// <summary>
        /// 当前连接码
        /// </summary>
        public string ConnectKey;

        /// <summary>
        /// 已失效连接码(备份)
        /// </summary>
        public string ConnectKey_back;

        /// <summary>
        /// 最近连接时间
        /// </summary>
        public DateTime LastConnectTime;

        /// <summary>
        /// 租户标记(门店)
        /// </summary>
        public string TenantPrefixNumber;

        /// <summary>
        /// 门店所在长连接服务器IP
        /// </summary>
        public string CmIP;

        /// <summary>
        /// 门店所在长连接服务器Port
        /// </summary>
        public string CmPort;
    }
}
