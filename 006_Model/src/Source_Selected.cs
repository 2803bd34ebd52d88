using Model;

namespace EW_Server.Models.SourceModels
{
    /// <summary>
    /// A source in a check list, with whether it is checked.
    /// </summary>
    public class Source_Selected
    {
        public Source_Selected()
        {
            Selected = false;
        }

        public Source Source { get; set; }
        public bool Selected { get; set; }
    }
}
