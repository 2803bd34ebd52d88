/*
 * Carries a panel type and an integer tag, stored as EW_Tag; both are fixed by the constructor.
 */
using static EW.Enums;

namespace EW_Server.Messages.TopRackPanelMessages
{
    class SetupMessage
    {
        public SetupMessage(int tag, PANEL_TYPE panelType)
        {
            this.PanelType = panelType;
            this.EW_Tag = tag;
        }

        public PANEL_TYPE PanelType { get; private set; }
        public int EW_Tag { get; private set; }
    }
}
