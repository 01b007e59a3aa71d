namespace SynchroData.Model.MySQL
{
    /// <summary>
    /// 基础设置表-分中心
    /// </summary>
    public class sync_table_record
    {
        /// <summary>
        /// 序号
        /// </summary>
        public string SEQNO { get; set; }

        /// <summary>
        /// 同步表名
        /// </summary>
        public string TABLENAME { get; set; }

        /// <summary>
        /// 主键名
        /// </summary>
        public string PRIMARYKEY { get; set; }

        /// <summary>
        /// 同步请求次数
        /// </summary>
        public int QUESTTIME { get; set; }

        /// <summary>
        /// 是否分账 0：是 1：否
        /// </summary>
        public string ISM_STATUS { get; set; }
        /// <summary>
        /// 初始化是否分账 0：是 1：否
        /// </summary>
        public string INIT_STATUS { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CLIENT_CODE { get; set; }

        /// <summary>
        /// 档口
        /// </summary>
        public string STORE_CODE { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CREATETIME { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string UPDATETIME { get; set; }

        public string ANOTHER_NAME { get; set; }
    }
    /// <summary>
    /// CREATETIME and UPDATETIME are strings here, while tf_client_record and tf_store_record hold
    /// them as long.
    /// </summary>
    public class tables
    {

        /// <summary>
        /// 账户编号
        /// </summary>
        public string CP_NO { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CREATETIME { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string UPDATETIME { get; set; }

        /// <summary>
        /// 商户ID
        /// </summary>
        public string U_ID { get; set; }
        /// <summary>
        /// 档口分组表ID
        /// </summary>
        public string CG_ID { get; set; }
        /// <summary>
        /// 数据上传标记  0 成功  1  失败
        /// </summary>
        public string CP_SYN_STATUS { get; set; }

        /// <summary>
        /// 业务送达时间
        /// </summary>
        public string BUSINESS_ID { get; set; }


        /// <summary>
        /// 客户编码
        /// </summary>
        public string CLIENT_CODE { get; set; }
        /// <summary>
        /// 分馆ID
        /// </summary>
        public string STORE_CODE { get; set; }
    }
    /// <summary>
    /// 基础设置表-分中心
    /// </summary>
    public class tf_client_record
    {
        /// <summary>
        /// 客户ID
        /// </summary>
        public string CLIENT_ID { get; set; }
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CLIENT_CODE { get; set; }
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CLIENT_NAME { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public long CREATETIME { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public long UPDATETIME { get; set; }

        /// <summary>
        /// 启用状态
        /// 0：启用 1：禁用
        /// </summary>
        public string USE_STATUS { get; set; }

        /// <summary>
        /// 客户联系人
        /// </summary>
        public string CLIENT_PERSON { get; set; }


        /// <summary>
        /// 客户联系人电话
        /// </summary>
        public string CLIENT_PHONE { get; set; }

        /// <summary>
        /// 客户地址
        /// </summary>
        public int AREA_ID { get; set; }


        /// <summary>
        /// 客户地址
        /// </summary>
        public string ADDR { get; set; }


        /// <summary>
        /// 数据同步管理状态
        ///   0 : 正常  1 ：异常
        /// </summary>
        public string SYN_STATUS { get; set; }

        /// <summary>
        /// 服务器IP
        /// </summary>
        public string SERVICE_IP { get; set; }


        /// <summary>
        /// 客户描述
        /// </summary>
        public string CLIENT_DETAILS { get; set; }


        /// <summary>
        /// 客户logo
        /// </summary>
        public string LOGO { get; set; }
    }

    /// <summary>
    /// 刷卡（机）消费记录
    /// </summary>
    public class tf_consume_card_record
    {

        /// <summary>
        /// 充值记录
        /// </summary>
        public string CCR_ID { get; set; }


        /// <summary>
        /// 会员ID
        /// </summary>
        public string IC_ID { get; set; }

        /// <summary>
        /// 充值原金额，手机充值或优惠券等原价
        /// </summary>
        public decimal CCR_ORIGINALAMOUNT { get; set; }

        /// <summary>
        /// 充值后金额
        /// </summary>
        public decimal? CCR_MONEY { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CREATETIME { get; set; }

        /// <summary>
        /// 商户ID
        /// </summary>
        public string U_ID { get; set; }

        /// <summary>
        /// 订单ID
        /// </summary>
        public string COR_ID { get; set; }
        /// <summary>
        /// 档口机设备编号
        /// </summary>
        public string MACHINE_NO { get; set; }

        /// <summary>
        /// 充值状态
        /// </summary>
        public string CCR_STATUS { get; set; }

        /// <summary>
        /// 充值上传状态
        /// 0：本地同步成功
        /// 1：中心同步失败
        /// </summary>
        public string CCR_UPLOAD_STATUS { get; set; }

        /// <summary>
        /// 上传时间
        /// </summary>
        public string CCR_UPLOAD_TIME { get; set; }

        /// <summary>
        /// 数据库状态
        /// </summary>
        public string CCR_DATABASE_STATUS { get; set; }

        /// <summary>
        /// IC卡序列号
        /// </summary>
        public string IC_SERIAL_NUMBER { get; set; }

        /// <summary>
        /// 终端ID
        /// </summary>
        public string MT_ID { get; set; }

        /// <summary>
        /// 充值类型
        /// </summary>
        public string CCR_PAY_TYPE { get; set; }
        /// <summary>
        /// 充值类型
        /// </summary>
        public string MI_ID { get; set; }

        /// <summary>
        /// 是否分账
        /// </summary>
        public string ISM_STATUS { get; set; }

        /// <summary>
        /// 数据入库时间
        /// </summary>
        public string CCR_DATABASE_TIME { get; set; }
        /// <summary>
        /// 档口
        /// </summary>
        public string STORE_CODE { get; set; }

        /// <summary>
        /// 客户code
        /// </summary>
        public string CLIENT_CODE { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public string DISCOUNT_MONEY { get; set; }
        /// <summary>
        /// 优惠备注
        /// </summary>
        public string DISCOUNT_REMARK { get; set; }
        /// <summary>
        /// 支付备注
        /// </summary>
        public string PAY_REMARK { get; set; }
        /// <summary>
        /// 消费时长（分钟）
        /// </summary>
        public int? ELAPSEDTIME { get; set; }
        /// <summary>
        /// 结算类型 0：电子钱包  1：微信  2:支付宝
        /// </summary>
        public string ACCOUNT_TYPE { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        public string REFUND_MONEY { get; set; }
        /// <summary>
        /// 最后退款时间
        /// </summary>
        public string LAST_REFUND_TIME { get; set; }
        /// <summary>
        /// 退款状态     0：未退款    1：已退款
        /// </summary>
        public string REFUND_STATUS { get; set; }
        /// <summary>
        /// 推送备注
        /// </summary>
        public string PUSH_REMARK { get; set; }
        /// <summary>
        /// 第三方系统Openidid
        /// </summary>
        public string OPEN_ID { get; set; }
        /// <summary>
        /// 预留字段
        /// </summary>
        public string TEMPORARY1 { get; set; }
        /// <summary>
        /// 预留字段
        /// </summary>
        public string TEMPORARY2 { get; set; }
        /// <summary>
        /// 预留字段
        /// </summary>
        public string TEMPORARY3 { get; set; }
        /// <summary>
        /// 预留字段
        /// </summary>
        public string TEMPORARY4 { get; set; }
    }

    /// <summary>
    /// 消费明细表
    /// </summary>
    public class tf_consume_details_record
    {

        /// <summary>
        /// 档口消费明细id
        /// </summary>
        public string CDR_ID { get; set; }


        /// <summary>
        /// 档口消费id（订单id）
        /// </summary>
        public string COR_ID { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CREATETIME { get; set; }


        /// <summary>
        /// 菜品单价
        /// </summary>
        public string CDR_UNIT_PRICE { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        public string CDR_NUMBER { get; set; }

        /// <summary>
        /// 消费金额
        /// </summary>
        public string CDR_MONEY { get; set; }

        /// <summary>
        /// 菜品编号
        /// </summary>
        public string CDR_NO { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public string CDR_TYPE { get; set; }
        /// <summary>
        /// 是否分账
        /// </summary>
        public string ISM_STATUS { get; set; }


        /// <summary>
        /// 档口
        /// </summary>
        public string STORE_CODE { get; set; }

        /// <summary>
        /// 客户code
        /// </summary>
        public string CLIENT_CODE { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string REMARKS { get; set; }
        /// <summary>
        /// 损耗状态
        /// </summary>
        public string DROP_STATUS { get; set; }
        /// <summary>
        /// 芯片ID
        /// </summary>
        public string CHIP_ID { get; set; }
    }


    /// <summary>
    /// 消费订单表
    /// </summary>
    public class tf_consume_order_record
    {

        /// <summary>
        /// 档口消费id
        /// </summary>
        public string COR_ID { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CREATETIME { get; set; }


        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal? COR_AMOUNT { get; set; }

        /// <summary>
        /// 档口机设备编号
        /// </summary>
        public string MACHINE_NO { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal? COR_MONERY { get; set; }

        /// <summary>
        /// 商户
        /// </summary>
        public string U_ID { get; set; }
        /// <summary>
        /// 是否分账
        /// </summary>
        public string ISM_STATUS { get; set; }


        /// <summary>
        /// 档口
        /// </summary>
        public string STORE_CODE { get; set; }

        /// <summary>
        /// 客户code
        /// </summary>
        public string CLIENT_CODE { get; set; }

        /// <summary>
        /// 消费类型    1：人打单   2：卡打单
        /// </summary>
        public string COR_TYPE { get; set; }

        /// <summary>
        /// 消费状态    1：抽卡-未打单   2：打单-未下发    3：下发-成功    4：下发-失败
        /// </summary>
        public string COR_STATUS { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string UPDATETIME { get; set; }

        /// <summary>
        /// 下单方式
        /// </summary>
        public int? ADDR_ID { get; set; }
        /// <summary>
        /// 桌台
        /// </summary>
        public string DESK_NO { get; set; }
        /// <summary>
        /// 消费时间
        /// </summary>
        public string EATTIME { get; set; }

        /// <summary>
        /// 是否会员：0是1否
        /// </summary>
        public string IS_MEMBER { get; set; }
    }
    /// <summary>
    /// 任务指令表
    /// </summary>
    public class tf_machine_task
    {
        /// <summary>
        /// 任务ID（中心生成）
        /// </summary>
        public long TASK_ID { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CLIENT_CODE { get; set; }

        /// <summary>
        /// 档口编号
        /// </summary>
        public string STORE_CODE { get; set; }
        /// <summary>
        /// 操作的MT_ID
        /// </summary>
        public string MACHINE_NO { get; set; }

        /// <summary>
        /// 采集数据类型代码
        /// </summary>
        public string TASK_TYPE { get; set; }

        /// <summary>
        /// 下发的SQL语句 分号分割
        /// </summary>
        public string SQL_STR { get; set; }

        /// <summary>
        ///  0-开机时执行，1-实时任务，2、实时终端
        /// </summary>
        public string SQL_TYPE { get; set; }

        /// <summary>
        ///  0 未下发，1 已下发未处理,2 成功,3 失败
        /// </summary>
        public string TASK_STATUS { get; set; }

        /// <summary>
        /// 参数保留
        /// </summary>
        public string URL { get; set; }

        /// <summary>
        /// 返回代码 0000 处理成功，1111 处理失败
        /// </summary>
        public string RESULT { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string RESULT_MSG { get; set; }

        /// <summary>
        /// 预留字段
        /// </summary>
        public string RESERVEFIELD_1 { get; set; }
        /// <summary>
        /// 预留字段
        /// </summary>
        public string RESERVEFIELD_2 { get; set; }
        /// <summary>
        /// 预留字段
        /// </summary>
        public string RESERVEFIELD_3 { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CREATETIME { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string UPDATETIME { get; set; }
    }
    /// <summary>
    /// 档口配置表（几台）终端配置表
    /// </summary>
    public class tf_meter_config_record
    {
        /// <summary>
        /// 序号
        /// </summary>
        public string SEQNO { get; set; }

        /// <summary>
        /// 机器编号
        /// </summary>
        public string MACHINE_NO { get; set; }

        /// <summary>
        /// 客户编号
        /// </summary>
        public string CLIENT_CODE { get; set; }

        /// <summary>
        /// 档口
        /// </summary>
        public string STORE_CODE { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CREATETIME { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string UPDATETIME { get; set; }


        /// <summary>
        ///服务器IP
        /// </summary>
        public string SERVER_IP { get; set; }

        /// <summary>
        /// 服务通讯端口
        /// </summary>
        public string SERVER_PORT { get; set; }

        /// <summary>
        /// CRMURL
        /// </summary>
        public string CRM_URL { get; set; }

        /// <summary>
        /// 消费后清空储值卡
        /// </summary>
        public string CLEAR_PAYED_BOWL { get; set; }

        /// <summary>
        /// 卡片类别
        /// </summary>
        public string CARD_TYPE { get; set; }

        /// <summary>
        /// 是否启用Rfid读卡 （1启用  0不启用）
        /// </summary>
        public string ISRFID { get; set; }
        /// <summary>
        /// 是否启用打印 （1启用  0不启用）
        /// </summary>
        public string ISPRINT { get; set; }

        /// <summary>
        /// 读卡克数或者分钟
        /// </summary>
        public string GG { get; set; }

        /// <summary>
        /// 是否启用寂静模式
        /// </summary>
        public string RFIDMODE { get; set; }

        /// <summary>
        /// 是否启用芯片写入日期
        /// </summary>
        public string ISWRITEDATE { get; set; }


        /// <summary>
        /// 芯片数据写入有效期
        /// </summary>
        public string WRITE_CHIP_INDATE { get; set; }

        /// <summary>
        /// 预留1 
        /// </summary>
        public string TEMPORARY1 { get; set; }

        /// <summary>
        /// 预留2 
        /// </summary>
        public string TEMPORARY2 { get; set; }

        /// <summary>
        /// 预留3
        /// </summary>
        public string TEMPORARY3 { get; set; }

        /// <summary>
        /// 预留4
        /// </summary>
        public string TEMPORARY4 { get; set; }

        /// <summary>
        /// 预留5
        /// </summary>
        public string TEMPORARY5 { get; set; }

        /// <summary>
        /// 预留6
        /// </summary>
        public string TEMPORARY6 { get; set; }

        /// <summary>
        /// 预留7
        /// </summary>
        public string TEMPORARY7 { get; set; }

        /// <summary>
        /// 预留8
        /// </summary>
        public string TEMPORARY8 { get; set; }

        /// <summary>
        /// 预留9
        /// </summary>
        public string TEMPORARY9 { get; set; }

        /// <summary>
        /// 预留10
        /// </summary>
        public string TEMPORARY10 { get; set; }

        /// <summary>
        /// 预留11
        /// </summary>
        public string TEMPORARY11 { get; set; }

        /// <summary>
        /// 预留12
        /// </summary>
        public string TEMPORARY12 { get; set; }

        /// <summary>
        /// 预留13
        /// </summary>
        public string TEMPORARY13 { get; set; }

        /// <summary>
        /// 预留14
        /// </summary>
        public string TEMPORARY14 { get; set; }

        /// <summary>
        /// 预留15
        /// </summary>
        public string TEMPORARY15 { get; set; }

        /// <summary>
        /// 预留16
        /// </summary>
        public string TEMPORARY16 { get; set; }

        /// <summary>
        /// 预留17
        /// </summary>
        public string TEMPORARY17 { get; set; }

        /// <summary>
        /// 预留18
        /// </summary>
        public string TEMPORARY18 { get; set; }

        /// <summary>
        /// 预留19
        /// </summary>
        public string TEMPORARY19 { get; set; }

        /// <summary>
        /// 预留20
        /// </summary>
        public string TEMPORARY20 { get; set; }

}
    /// <summary>
    /// 档口消费机信息表
    /// </summary>
    public class tf_meter_record
    {
        /// <summary>
        /// 序号
        /// </summary>
        public string SEQNO { get; set; }

        /// <summary>
        /// 机器编号
        /// </summary>
        public string MACHINE_NO { get; set; }

        /// <summary>
        /// 档口机名称
        /// </summary>
        public string MACHINE_NAME { get; set; }

        /// <summary>
        /// 档口机IP
        /// </summary>
        public string REGISTER_IP { get; set; }
        /// <summary>
        /// 级别 0-中心，1-分馆，2-档口，3-档口消费机
        /// </summary>
        public string TYPE { get; set; }

        /// <summary>
        /// 业务终端号
        /// 根据终端所属终端类型区分  0-分馆，1-档口，2-档口消费机
        /// </summary>
        public string BUSINESS_ID { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string REMARKS { get; set; }

        /// <summary>
        /// 启用状态
        /// 0：启用 1：禁用
        /// </summary>
        public string USE_STATUS { get; set; }

        /// <summary>
        /// 绑定的商家ID
        /// </summary>
        public string U_ID { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CREATETIME { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string UPDATETIME { get; set; }

        /// <summary>
        /// 客户编号
        /// </summary>
        public string CLIENT_CODE { get; set; }

        /// <summary>
        /// 档口
        /// </summary>
        public string STORE_CODE { get; set; }

        /// <summary>
        /// 设备有效时间
        /// </summary>
        public string VAILD_TIME { get; set; }

        /// <summary>
        /// 在线状态
        /// 0：在线 1：离线
        /// </summary>
        public string ONLINE { get; set; }

        /// <summary>
        /// 数据同步端状态
        /// 0：正常  1：异常
        /// </summary>
        public string SYN_STATUS { get; set; }

        /// <summary>
        /// mac地址
        /// </summary>
        public string MAC { get; set; }
    }

    /// <summary>
    /// 档口信息表
    /// </summary>
    public class tf_store_record
    {

        /// <summary>
        /// 档口主键
        /// </summary>
        public string STORE_ID { get; set; }


        /// <summary>
        /// 档口名称
        /// </summary>
        public string STORE_NAME { get; set; }

        /// <summary>
        /// 档口地址
        /// </summary>
        public string STORE_ADDR { get; set; }

        /// <summary>
        /// 档口状态
        /// </summary>
        public string STORE_STATUS { get; set; }

        /// <summary>
        /// 档口编号
        /// </summary>
        public string STORE_CODE { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public long CREATETIME { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public long UPDATETIME { get; set; }

        /// <summary>
        /// 客户编号
        /// </summary>
        public string CLIENT_CODE { get; set; }
        /// <summary>
        /// 档口负责人
        /// </summary>
        public string STORE_DUTY_PERSON { get; set; }
        /// <summary>
        /// 档口负责人电话
        /// </summary>
        public string STORE_DUTY_PHONE { get; set; }
        /// <summary>
        /// 档口图片
        /// </summary>
        public string STORE_IMG { get; set; }
        /// <summary>
        /// 数据同步管理状态
        ///   0 : 正常  1 ：异常
        /// </summary>
        public string SYN_STATUS { get; set; }
        /// <summary>
        /// 设备有效时间
        /// </summary>
        public long VAILD_TIME { get; set; }
        /// <summary>
        /// APPID	档口微信端APPID
        /// </summary>
        public string APPID { get; set; }
        /// <summary>
        /// SECRET	档口微信端SECRET
        /// </summary>
        public string SECRET { get; set; }
        /// <summary>
        /// 档口短信
        /// </summary>
        public string SMS { get; set; }
    }
}
