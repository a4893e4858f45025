/*
 * Wraps one row of a branch-detail list so that a single item type can stand for either a coupon
 * or the branch itself. EsCupon and EsSucursal report which of the two references is set. Every
 * command forwards to the shared DetalleSucursalViewModel. Only GuardaCupon passes this row's own
 * Cupon; route, call and share act on the view model as a whole.
 */
using System;
using System.Windows.Input;
using cylaza.Model;
using Xamarin.Forms;

namespace cylaza.ViewModels
{
    public class CuponContainer
    {
        public Cupon Cupon { get; set; }
        public DetalleSucursalViewModel ViewModel { get; set; }
        public DetalleSucursal SucursalActual { get; set; }

        /// <summary>
        /// Either reference may be null; the Es* flags are read from them on every access, so
        /// setting Cupon or SucursalActual later changes how the row reports itself.
        /// </summary>
        public CuponContainer(Cupon cupon, DetalleSucursalViewModel viewModel, DetalleSucursal SucursalActual)
        {
            this.Cupon = cupon;
            ViewModel = viewModel;
            this.SucursalActual = SucursalActual;
        }

        /// <summary>
        /// A coupon entry: only the list's first entry carries the branch.
        /// </summary>
        public CuponContainer(Cupon cupon, DetalleSucursalViewModel viewModel) : this(cupon, viewModel, null)
        {
        }

        public bool EsCupon
        {
            // A row can report both flags true if it was built with a coupon and a branch
            // together.
            get { return Cupon != null; }
        }
        public bool EsSucursal
        {
            get { return SucursalActual != null; }
        }

        public ICommand MuestraRutaCommand
        {
            get
            {
                // Each read of the property builds a new Command, so no command state outlives a
                // single binding evaluation.
                return new Command(async () =>
                {
                    await MuestraRuta();
                });
            }
        }
        async System.Threading.Tasks.Task MuestraRuta()
        {
            await ViewModel.MuestraRuta();
        }

        public ICommand LlamaCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Llama();
                });
            }
        }
        async System.Threading.Tasks.Task Llama()
        {
            await ViewModel.Llama();
        }

        public ICommand GuardaCuponCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await GuardaCupon();
                });
            }
        }
        async System.Threading.Tasks.Task GuardaCupon()
        {
            // Sends this row's coupon, which may be null on a branch-only row, to the shared view
            // model.
            await ViewModel.GuardaCupon(Cupon);
        }

        public ICommand ComparteCommand
        {
            get
            {
                // The command parameter string reaches the view model's Comparte unchanged.
                return new Command<string>(async (string opcion) =>
               {
                   await Comparte(opcion);
               });
            }
        }
        public async System.Threading.Tasks.Task Comparte(string opcion)
        {
            await ViewModel.Comparte(opcion);
        }
    }
}
