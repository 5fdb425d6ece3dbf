using UnityEngine;

namespace BDFramework
{
    /// <summary>
    /// 平台&内部
    /// </summary>
    public class BDConfig : MonoBehaviour
    {
        /// <summary>
        /// CDN地址
        /// </summary>
        public string CDNConfigUrl = string.Empty;

        /// <summary>
        /// 上传CDN账户
        /// </summary>
        public string UploadCDNAccount = string.Empty;

        /// <summary>
        /// 上传CDN密码
        /// </summary>
        public string UploadCDNPassword = string.Empty;

        /// <summary>
        /// The fields are serialized values for other code to read; Start does nothing.
        /// </summary>
        void Start()
        {
        }
    }
}
