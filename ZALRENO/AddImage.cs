/*
 * Pairs a name with raw image bytes as a plain data holder; it carries no behaviour or validation.
 */
using System.Web;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace ZALRENO
{
    /// <summary>
    /// 实体：拓展数据类
    /// </summary>
    public class AddImage
    {
        #region   自动生成代码
        public string Name { get; set; }
        public byte[] Image { get; set; }
        #endregion
    }
}
