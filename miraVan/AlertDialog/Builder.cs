/*
 * Keeps the GreetPage passed to the constructor in a private field.
 */
namespace AlertDialog {

    class Builder {
        private miraVan.GreetPage greetPage;

        public Builder(miraVan.GreetPage greetPage) {
            this.greetPage = greetPage;
        }
    }
}
