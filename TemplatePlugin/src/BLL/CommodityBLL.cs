using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TemplatePlugin.DAL;
using TemplatePlugin.Model;

namespace TemplatePlugin.BLL
{
    /// <summary>
    /// 商品订购：应用所属商品的试用、购买和使用期
    /// </summary>
    public class CommodityBLL
    {
        private CommodityDAL commodityDAL = new CommodityDAL();

        /// <summary>
        /// 该用户含此物料或即此商品的订购记录，没有时为空列表
        /// </summary>
        public List<Commodity> GetMaterialidList(string userId, int commodityId, int materialId)
        {
            return commodityDAL.GetCommodityList(userId, commodityId, materialId);
        }

        /// <summary>
        /// 从销售服务取该税号对此商品的订购记录，存入本地
        /// </summary>
        public bool UpdateCommodity(string userId, string taxCode, int commodityId, int materialId, DateTime specifiedTime)
        {
            List<Linker.Models.CommodityPurchaseRecord> records = Linker.Linker.Instance.GetCommodityPurchase(taxCode, commodityId, materialId, specifiedTime);
            return records != null && commodityDAL.UpdateCommodity(userId, commodityId, records.Select(o => new Commodity
            {
                id = o.commodityId,
                materialId = o.materialId,
                isSupportTrial = o.isSupportTrial,
                isPurchased = o.isPurchased,
                useOutStartDate = o.useOutStartDate,
                useOutEndDate = o.useOutEndDate,
                overdueDay = o.overdueDay
            }).ToList());
        }

        /// <summary>
        /// 服务器时间在使用期内
        /// </summary>
        public bool CommodityCanUse(Commodity commodity)
        {
            DateTime now = Linker.Linker.Instance.ServerTime;
            return commodity.useOutStartDate <= now && now < commodity.useOutEndDate;
        }

        /// <summary>
        /// 属于商品而未购买的应用显示“试用”标签，打开时按试用规则检查
        /// </summary>
        public ControlLibrary.ButtonControl UpdateCommodityStatus(ControlLibrary.ButtonControl buttonInfo, string userId, string taxCode, DateTime specifiedTime)
        {
            bool isTrial = false;
            if (buttonInfo.commodityId != 0)
            {
                UpdateCommodity(userId, taxCode, buttonInfo.commodityId, buttonInfo.materialId, specifiedTime);
                List<Commodity> list = GetMaterialidList(userId, buttonInfo.commodityId, buttonInfo.materialId);
                isTrial = !list.Exists(o => o.id == buttonInfo.commodityId && o.isPurchased == 1);
            }
            buttonInfo.NewLabel.Visibility = isTrial ? Visibility.Visible : Visibility.Collapsed;
            return buttonInfo;
        }

        /// <summary>
        /// 开票软件（地址含{开票软件}）随税控设备提供，不按商品收费
        /// </summary>
        public bool CheckInvoiceToolsExist(ControlLibrary.ButtonControl buttonInfo)
        {
            return buttonInfo.Address != null && buttonInfo.Address.Contains("{开票软件}");
        }

        /// <summary>
        /// 传给插件的可配置参数
        /// </summary>
        public string GetCommodityParam(ControlLibrary.ButtonControl buttonInfo)
        {
            return buttonInfo.Parameters ?? string.Empty;
        }
    }
}
