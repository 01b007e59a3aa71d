namespace POS.Model.Request
{
    /// <summary>
    /// 计量机心跳
    /// </summary>
  public  class POSHeartbeatrReq
    {
        /// <summary>
        /// 心跳
        /// </summary>
        public string beartbeta { get; set; }
    }
}
