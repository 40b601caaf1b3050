/*
 * Plain data holders that pair a row type with its content: status detail rows, and metro status
 * rows with alert and header text.
 */
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;


namespace LorbeVo.Adapters
{
    public class CustomStatusDetails
    {
        public TypeRow myTypeRow { get; set; }
        public Status myStatus { get; set; }
    }

    public class MetroStatusRowList
    {
        public TypeRow myTypeRow { get; set; }
        public string alert { get; set; }
        public string header { get; set; }
        public MetroStatus metroStatus { get; set; }
    }

}
