/*
 * Describes one popup: its texts, optional subtitle and cancel button, an icon, an awaitable
 * success callback and a free-form Props payload.
 */
using System.Threading.Tasks;

namespace cylaza.Model
{
    public class ContenidoPopUp
    {
        public bool isSuccess { get; set; }

        public enum IconType
        {
            QUESTION, INFO, ERROR, SUCCESS
        }

        public string Messagge { get; set; }
        public string RutaOrigen { get; set; }
        public string RutaFinal { get; set; }
        public string Title { get; set; }
        public bool IsVisibleSubtitle { get; set; }
        public string SubTitle { get; set; }
        public string BtnCancelText { get; set; }
        public string BtnSuccessText { get; set; }
        public bool IsVisibleButtonCancel { get; set; }
        /// <summary>
        /// A popup shows the INFO icon unless another one is assigned.
        /// </summary>
        public IconType PopUpIcon { get; set; } = IconType.INFO;

        /// <summary>
        /// The callback returns a Task, so whoever runs it can await the success work before
        /// closing.
        /// </summary>
        public delegate Task OnSuccessDelegate();
        public OnSuccessDelegate OnSuccess { get; set; }

        public object Props { get; set; }
    }
}
