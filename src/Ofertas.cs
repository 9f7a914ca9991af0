/*
 * Holds one scraped offer as display strings: name, store link, subtitle, two price texts, rating
 * text and image address, filled by DataService and shown by MainPage.
 */
using Xamarin.Forms;

namespace GooglePlay
{
    public class Ofertas
    {
        public string Nome { get; set; }

        public string Link { get; set; }

        public string SubTitulo { get; set; }

        public string PrecoDe { get; set; }

        public string PrecoPor { get; set; }

        public string Detalhes { get; set; }

        public string Estrelas { get; set; }

        public string Imagem { get; set; }
        public Image Imagem2 { get; set; }
    }
}
