/*
 * Tests for the sample-delivery screens, driven through the text screen. Most of them log in, open
 * the menu, choose "Entrega de muestras", enter an attendee id on the keypad and accept. They then
 * land on a page with two tabs: products still to offer, and products already delivered. Because a
 * pending alert takes the next line as its answer, each alert is closed with an empty line before
 * any other input. Some results are checked against the service's own records through Get.
 */
using Xunit;

namespace ObreLia.Tests
{
    /// <summary>Find an attendee, deliver, delete and search products.</summary>
    public class DeliveryTests : AppTest
    {
        string OpenProducts(string id = "1001")
        {
            LogIn();
            Do("menu");
            Tap("Entrega de muestras");
            // Keys taps the digits and then ok.png, which brings up the confirmation alert;
            // answering "s" opens the product tabs, and that screen is returned.
            Assert.StartsWith("** Confirmación: ¿Desea entregar productos a :", Keys(id));
            return Do("s");
        }

        [Fact]
        public void FindAnAttendeeOpensTheProductTabs()
        {
            var screen = OpenProducts();
            Assert.Contains("(tab 1) [Lista productos]  (tab 2) Mis productos", screen);
            Assert.Contains("Cardiolol 5 mg | Tipo: Muestra médica | Codigo: MM-01", screen);
            Assert.Contains("Libreta del congreso", screen);
        }

        [Fact]
        public void KeypadStopsAtTenDigitsAndUnknownIdsAreNotFound()
        {
            LogIn();
            Do("menu");
            Tap("Entrega de muestras");
            Keys("1234567890", search: false);
            // After ten digits the eleventh key raises the limit alert instead of being added. An
            // empty line closes it, and Keys("") taps only ok.png, so the search runs with the ten
            // digits already shown.
            Assert.Equal("** Alerta: No se permiten ingresar mas de 10 números [Aceptar]", Keys("1", search: false));
            Do("");
            Assert.Equal("** Error: Asistente no registrado [Aceptar]", Keys(""));
            // The display line must still hold exactly the ten digits after both alerts close.
            Assert.Contains("\n1234567890\n", Do(""));
        }

        [Fact]
        public void PasteFillsTheLastRegisteredId()
        {
            LogIn();
            Keys("1002");
            // From the home keypad, "s" registers the attendance of 1002, the empty line closes
            // the success alert and "menu" opens the side menu. This sets up the id that the paste
            // toolbar item fills in later.
            Do("s", "", "menu");
            Tap("Entrega de muestras");
            Assert.Contains("\n1002\n", Tap("Toolbar paste.png"));
            Assert.Contains("JORGE DÍAZ", Tap("ok.png"));
        }

        [Fact]
        public void DeliveredProductMovesToTheDeliveredTab()
        {
            OpenProducts();
            Assert.StartsWith("** Confirmación: ¿Esta seguro de entregar el producto:", Tap("Presartan", "Entregar"));
            Assert.Equal("** Confirmación: Producto agregado correctamente [Aceptar]", Do("s"));
            Do("");
            Assert.Contains("Presartan 50 mg | Tipo: Muestra médica | Codigo: MM-02", Do("tab 2"));
            Assert.DoesNotContain("Presartan", Do("tab 1"));
            // The service must hold exactly one delivered-product record for PersonId 1 in event
            // 100.
            Assert.Single(Get("GetProductPersonByPersonId?PersonId=1&EventId=100"));
        }

        [Fact]
        public void LookupAndDeliveryFailingOnTheServerAskToTryAgain()
        {
            OpenProducts();
            // The service is replaced only after the tabs are open, so the lookup works but the
            // delivery call that follows gets a 404.
            FailService();
            Tap("Presartan", "Entregar");
            Assert.Equal("** error: Ocurrio un error entregando el producto [Aceptar]", Do("s"));
            // The empty line closes the error and "back" returns to the keypad; the busy
            // indicator's text must not stay on screen after the failure.
            Assert.DoesNotContain("Por favor espere", Do("", "back"));
            Assert.Equal("** Error: Ocurrio un error intenta de nuevo [Aceptar]", Keys("1001"));
            Assert.DoesNotContain("Por favor espere", Do(""));
        }

        [Fact]
        public void DeletedProductIsOfferedAgain()
        {
            OpenProducts();
            Tap("Presartan", "Entregar");
            // "s" confirms the delivery, "" closes the success alert and "back" leaves the tabs.
            // Looking up 1001 again reloads both lists from the service before the delete is
            // tried.
            Do("s", "", "back");
            Keys("1001");
            Do("s", "tab 2");
            Assert.DoesNotContain("Presartan", Do("tab 1"));
            Do("tab 2");
            Assert.StartsWith("** Confirmación: ¿Esta seguro de eliminar el producto:", Tap("Presartan", "Eliminar"));
            Assert.Equal("** Confirmación: Producto eliminado correctamente [Aceptar]", Do("s"));
            Assert.DoesNotContain("Presartan", Do(""));
            Assert.Contains("Presartan 50 mg", Do("tab 1"));
            Assert.Empty(Get("GetProductPersonByPersonId?PersonId=1&EventId=100"));
        }

        [Fact]
        public void SearchKeepsProductsWhoseNameOrCodeHoldsTheText()
        {
            OpenProducts();
            Tap("Cardiolol", "Entregar");
            Do("s", "");
            // Cardiolol is delivered first so that it sits in tab 2, which lets the test show that
            // the search filters both tabs. Type with a value runs the search through the search
            // bar's button.
            var products = Type("Buscar...", "po-");
            Assert.Contains("Libreta del congreso", products);
            Assert.DoesNotContain("Presartan", products);
            Assert.DoesNotContain("Cardiolol", Do("tab 2"));
            // Matching ignores case: "CARDIO" finds "Cardiolol".
            Assert.Contains("Cardiolol", Type("Buscar...", "CARDIO"));
            Assert.DoesNotContain("Libreta", Do("tab 1"));
            // Typing an empty value sends "n " to the screen. Input trims this to "n", so the
            // search bar gets null and sets its text to "", which brings back every product.
            var all = Type("Buscar...", "");
            Assert.Contains("Presartan", all);
            Assert.Contains("Libreta", all);
        }
    }
}
