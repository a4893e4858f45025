/*
 * Checks two app controls under the shared app fixture: both date picker controls must show the
 * placeholder bound to them, and the image converter must return null for an address where nothing
 * answers.
 */
using System.Net;
using System.Net.Sockets;
using Xamarin.Forms;
using Xunit;

namespace cylaza.Tests.Framework
{
    [Collection("app")]
    public class ControlesTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the app is started before every test.
        /// </summary>
        public ControlesTests() => Plataforma.Aplicacion();

        class Modelo { public string Texto => "Fecha de nacimiento"; }

        [Fact]
        public void A_date_pickers_placeholder_takes_the_value_bound_to_it()
        {
            var marco = new LorvoNo.Controls.DatePickerCtrl { BindingContext = new Modelo() };
            marco.SetBinding(LorvoNo.Controls.DatePickerCtrl.PlaceholderProperty, "Texto");
            var app = new cylaza.Controls.DatePickerCtrl { BindingContext = new Modelo() };
            app.SetBinding(cylaza.Controls.DatePickerCtrl.PlaceholderProperty, "Texto");
            Assert.Equal(("Fecha de nacimiento", "Fecha de nacimiento"), (marco.Placeholder, app.Placeholder));
        }

        [Fact]
        public void An_image_address_that_cannot_be_reached_shows_no_image()
        {
            // Port 0 lets the system pick a free port, and stopping the listener leaves it closed,
            // so the URL names a local address that refuses connections.
            var puerto = new TcpListener(IPAddress.Loopback, 0);
            puerto.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)puerto.LocalEndpoint).Port}/tarjeta.png";
            puerto.Stop();
            Assert.Null(new cylaza.ViewModels.ImageSourceConverter().Convert(url, typeof(ImageSource), null, null));
        }
    }
}
