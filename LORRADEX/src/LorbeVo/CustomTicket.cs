using System.Collections.Generic;
using LORRADEX.BL.Entity;
using LORRADEX.CoreShared;

namespace LorbeVo
{
    /// <summary>
    /// One wallet tab: its title, the tickets (or travel cards) of one TypeTicket, and the text
    /// shown when it has none.
    /// </summary>
    public class CustomTicket
    {
        public string Title { get; set; }
        public TypeTicket Type { get; set; }
        public string NoDataMessage { get; set; }
        public List<Ticket> Ticket { get; set; }
        public List<ExtendedCard> Card { get; set; }

        public CustomTicket() { }

        public CustomTicket(string title, TypeTicket type, string noDataMessage)
        {
            Title = title;
            Type = type;
            NoDataMessage = noDataMessage;
        }
    }
}
