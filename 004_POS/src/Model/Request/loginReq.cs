/*
 * Phone-and-password login body; the class has no modifier, so it is internal.
 */
namespace POS.Model.Request
{
    class LoginReq
    {
        /// <summary>
        /// 店员登录
        /// </summary>
        public string phone { get; set; }
        public string password { get; set; }      
    }
}
