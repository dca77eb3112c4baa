using System.Collections.Generic;

namespace HistoryRecord.Model.BaiduNM
{
    public class BaiduNM_CouponData
    {
        /// <summary>
        /// Every string starts empty and the item list starts empty, so a missing JSON field leaves
        /// a non-null value instead of null.
        /// </summary>
        public BaiduNM_CouponData()
        {
            //优惠券ID
            this.couponId = string.Empty;
            //优惠券名称
            this.couponName = string.Empty;
            //医院名称
            this.hospitalName = string.Empty;
            //优惠金额
            this.preferentialAmount = 0;
            //满足优惠券金额限制的最低金额门槛
            this.threshold = 0;
            //商品名称
            this.itemNames = string.Empty;
            //领取范围开始时间 1为领取后
            this.beginDate = 0;
            //领取范围开始时间展示话术
            this.beginDateTime = string.Empty;
            //领取范围结束时间
            this.endDate = 0;
            //领取范围结束时间展示话术
            this.endDateTime = string.Empty;
            //领券总量
            this.receivedNum = 0;
            //剩余可领量
            this.restNum = 0;
            //优惠券url
            this.couponUrl = string.Empty;
            //1领取  2购买
            this.receiveWay = 0;
            //领取方式话术
            this.receiveWayInstruction = string.Empty;
            //0待领取 1可使用 2已用完 3已失效
            this.couponStatus = 0;
            //优惠券状态话术
            this.couponStatusInstruction = string.Empty;
            //商品列表
            this.itemList = new List<BaiduNM_CouponItemData>();
        }

        /// <summary>
        /// 优惠券ID
        /// </summary>
        public string couponId { get; set; }
        /// <summary>
        /// 优惠券名称
        /// </summary>
        public string couponName { get; set; }
        /// <summary>
        /// 医院名称
        /// </summary>
        public string hospitalName { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public int preferentialAmount { get; set; }
        /// <summary>
        /// 满足优惠券金额限制的最低金额门槛
        /// </summary>
        public int threshold { get; set; }
        /// <summary>
        /// 商品列表
        /// </summary>
        public List<BaiduNM_CouponItemData> itemList { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string itemNames { get; set; }
        /// <summary>
        /// 领取范围开始时间
        /// </summary>
        public long beginDate { get; set; }
        /// <summary>
        /// 领取范围开始时间展示话术
        /// </summary>
        public string beginDateTime { get; set; }
        /// <summary>
        /// 领取范围结束时间
        /// </summary>
        public long endDate { get; set; }
        /// <summary>
        /// 领取范围结束时间展示话术
        /// </summary>
        public string endDateTime { get; set; }
        /// <summary>
        /// 领券总量
        /// </summary>
        public int receivedNum { get; set; }
        /// <summary>
        /// 剩余可领量
        /// </summary>
        public int restNum { get; set; }
        /// <summary>
        /// 优惠券url
        /// </summary>
        public string couponUrl { get; set; }
        /// <summary>
        /// 1领取  2购买
        /// </summary>
        public int receiveWay { get; set; }
        /// <summary>
        /// 领取方式话术
        /// </summary>
        public string receiveWayInstruction { get; set; }
        /// <summary>
        /// 0待领取 1可使用 2已用完 3已失效
        /// </summary>
        public int couponStatus { get; set; }
        /// <summary>
        /// 优惠券状态话术
        /// </summary>
        public string couponStatusInstruction { get; set; }
    }
}
