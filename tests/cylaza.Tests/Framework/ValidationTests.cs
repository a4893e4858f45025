/*
 * Covers EmailRule on a full address, an incomplete one and null, and how ValidatableObject
 * gathers the messages of failing rules and clears them.
 */
using LorvoNo.Validations;
using Xunit;

namespace cylaza.Tests.Framework
{
    public class ValidationTests
    {
        [Theory]
        [InlineData("socio@cylaza.mx", true)]
        [InlineData("socio@", false)]
        [InlineData(null, false)]
        public void EmailRule_checks_the_address(string correo, bool valido)
        {
            Assert.Equal(valido, new EmailRule<string>().Check(correo));
        }

        [Fact]
        public void ValidatableObject_collects_the_messages_of_failing_rules_and_clears_them_when_fixed()
        {
            var campo = new ValidatableObject<string>();
            campo.Validations.Add(new EmailRule<string> { ValidationMessage = "Correo inválido" });
            // Before Validate is first called the field counts as valid, even with a rule attached
            // and no value.
            Assert.True(campo.IsValid);

            campo.Value = "no-es-correo";
            Assert.False(campo.Validate());
            Assert.Equal(new[] { "Correo inválido" }, campo.Errors);

            campo.Value = "socio@cylaza.mx";
            Assert.True(campo.Validate());
            // A passing Validate empties Errors instead of keeping the earlier message.
            Assert.Empty(campo.Errors);
        }
    }
}
