using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace ZALRENO
{
    /// <summary>
    /// 实体：表字段
    /// </summary>
    [Serializable]
    public class TableColClass
    {
        #region   自动生成代码
        /// <summary>
        /// 字段名        
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// 字段类型
        /// </summary>
        public string FieldType { get; set; }
        #endregion
    }
}
