/*
 * Optional start and end frequencies for a TD186, plus a model type that defaults to 1.
 */
using LiteDB;

namespace ZenveRel.Model.Spec
{
    public class TD186_Para
    {
        //FS
        public decimal? FrequencyStart { get; set; }
        //分割
        public decimal? FrequencyEnd { get; set; }
        //机种类1
        public int? ModelType { get; set; } = 1;
    }
}
