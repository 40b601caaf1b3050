using System.Collections.Generic;
using System.Linq;
using LORRADEX.BL.Entity;
using LORRADEX.Core.BusinessLayer.Controller.Data;

namespace LorbeVo
{
    /// <summary>
    /// The lines of one line type whose name, description, code or destination contain the filter
    /// (all of them when it is empty).
    /// </summary>
    public class TipiLinee
    {
        public List<Linee> Linee { get; }

        public TipiLinee(int lineType, string title, string filter)
        {
            Linee = DataLineeController.GetItemsByLineType(lineType, filter).ToList();
        }
    }
}
