/*
 * Builds the list of benefits shown for the current membership. The constructor resolves the
 * storage service and immediately calls CargaOpciones. That method turns each benefit stored in
 * the current membership into a menu item and publishes the list through Beneficios, raising the
 * change notification for the binding. CargaOpcionesOld builds a fixed list of thirteen titled
 * items, each with its own icon, instead of reading the membership.
 */
using System.Collections.Generic;
using LorvoNo.Services.Container;
using LorvoNo.ViewModels.Base;
using cylaza.Services.Storage;

namespace cylaza.ViewModels
{
    public class BeneficiosViewModel : ViewModelBase
    {
        private IStorageService storageService;

        /// <summary>
        /// Backing store of Beneficios; being a public property itself, setting it directly raises
        /// no change notification, only the Beneficios setter does.
        /// </summary>
        public List<MasterPageItem> _beneficios { get; set; }

        public BeneficiosViewModel() : base()
        { 
            storageService = ContainerService.Resolve<IStorageService>();

            // Runs synchronously in the constructor, so the list is filled before the page binds;
            // the current membership must already be in storage.
            CargaOpciones();
        }

        public List<MasterPageItem> Beneficios
        {
            get
            {
                return _beneficios;
            }
            
            set
            {
                _beneficios = value;

                RaisePropertyChanged(() => Beneficios);
            }
        }

        private void CargaOpciones()
        {
            var opciones = new List<MasterPageItem>();

            var membresia = storageService.MembresiaActual();

            // Items follow the order of the membership's BENEFICIOS: three entries give three
            // items in that order, each titled with its dscBeneficio and all sharing one icon
            // file.
            foreach (var beneficio in membresia.BENEFICIOS)
            {
                opciones.Add(new MasterPageItem
                {
                    Title = beneficio.dscBeneficio,
                    IconSource = "beneficiosadicionalespalomita.png"
                });
            }

            // Assigning through the property raises the notification; an empty BENEFICIOS yields
            // an empty list.
            Beneficios = opciones;
        }

        /// <summary>
        /// Hard-coded catalogue in which each item pairs a fixed title with its own icon file;
        /// calling it replaces Beneficios entirely.
        /// </summary>
        private void CargaOpcionesOld()
        {
            var opciones = new List<MasterPageItem>();

            opciones.Add(new MasterPageItem
            {
                Title = "Asesoría médica telefónica 24/7",
                IconSource = "membresiasbenadiasesoria.png"
            });
            
            opciones.Add(new MasterPageItem
            {
                Title = "Servicio de referencias médicas",
                IconSource = "membresiasbenadiservicio.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Médicos a domicilio las 24 hrs",
                IconSource = "membresiasbenadimeddom.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Beneficios no transferibles",
                IconSource = "membresiasbenadibeneficios.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Servicio de ambulancia a costo preferencial",
                IconSource = "membresiasbenadiambulancia.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Asesoría nutricional telefónica, los 365 días",
                IconSource = "membresiasbenadinutricional.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Asistencia emocional telefónica confidencial",
                IconSource = "membresiasbenadiemocional.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Acceso dental, la mejor red odontológica",
                IconSource = "membresiasbenadiodonto.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Vision focal, la red de servicios y procedimientos oftalmológicos",
                IconSource = "membresiasbenadivision.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Consulta con médicos especialistas a precio fijo de $450",
                IconSource = "membresiasbenadiconsulta.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Cupones con promociones especiales para app móvil",
                IconSource = "membresiasbenadicupones.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Club Farmaleal medicamentos al mejor precio del mercado",
                IconSource = "farmaleal.png"
            });

            opciones.Add(new MasterPageItem
            {
                Title = "Descuentos en establecimientos comerciales con la RED TDC",
                IconSource = "membresiasbenaditdc.png"
            });

            Beneficios = opciones;
        }
    }
}
