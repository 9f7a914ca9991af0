/*
 * Scrapes one store collection page into a list of Ofertas. It downloads the HTML as UTF-8 and
 * loads it into HtmlAgilityPack. It then selects a container div and every item div inside it,
 * filling one Ofertas per item from whichever child nodes are present. Fields whose node is
 * missing stay null, apart from the price defaults. On success it hides the loading dialog and
 * returns the list; any exception returns null instead, which callers must handle.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using HtmlAgilityPack;


namespace GooglePlay
{
    public class DataService
    {
        /// <summary>
        /// The store's address; the collection page and each offer's link are built from it.
        /// </summary>
        public static string Loja { get; set; } = "https://play.google.com";

        public static async Task<List<Ofertas>> BuscainformacoesAsync()
        {
            try
            {
                var ListaOfertas = new List<Ofertas>();

                using var web = new System.Net.WebClient();
                var url = Loja + "/store/apps/collection/promotion_3002a18_gamesonsale";
                web.Encoding = System.Text.Encoding.UTF8;
                var result = await web.DownloadStringTaskAsync(url);
                var doc = new HtmlDocument();
                doc.LoadHtml(result);
                // Throws if the container div is absent, since SelectSingleNode gives null. It
                // also throws at the foreach when no item matches, since SelectNodes then gives
                // null. Both cases end in the catch that returns null.
                var itens = doc.DocumentNode.SelectSingleNode("//body//div[@class='ZmHEEd ']").SelectNodes(".//div[@class='ImZGtf mpg5gc']");


                foreach (var item in itens)
                {

                    var Oft = new Ofertas();

                    var Titulo = item.SelectSingleNode(".//div[@class='k6AFYd']//div[@class='bQVA0c']//a");

                    if (Titulo != null)
                    {
                        // The href is treated as relative and appended to Loja. An anchor without
                        // href throws here and discards the whole list.
                        Oft.Link = Loja + Titulo.Attributes["href"].Value.Trim();
                        Oft.Nome = Titulo.SelectSingleNode(".//div[@class='WsMG1c nnK0zc']").InnerText.Trim();
                    }

                    var subTitulo = item.SelectSingleNode(".//div[@class='k6AFYd']//div[@class='bQVA0c']//a[@class='mnKHRc']");
                    if (subTitulo != null)
                    {
                        Oft.SubTitulo = subTitulo.InnerText.Trim();
                    }

                    var Precos = item.SelectSingleNode(".//div[@class='LCATme']");

                    if (Precos != null)
                    {
                        // Defaults apply only when the price block exists: a missing first price
                        // becomes empty and a missing second price becomes R$ 0,00. Without the
                        // block, both stay null.
                        Oft.PrecoDe = Precos.SelectSingleNode(".//span[@class='SUZt4c djCuy']") != null ? Precos.SelectSingleNode(".//span[@class='SUZt4c djCuy']").InnerText : "";

                        Oft.PrecoPor = Precos.SelectSingleNode(".//span[@class='VfPpfd ZdBevf i5DZme']") != null ? Precos.SelectSingleNode(".//span[@class='VfPpfd ZdBevf i5DZme']").InnerText : "R$ 0,00";
                    }


                    var Img = item.SelectSingleNode(".//div[@class='N9c7d eJxoSc']//span[@class='yNWQ8e K3IMke buPxGf']//img[@class='T75of QNCnCf']");
                    if (Img != null)
                    {
                        // Reads data-src, not src. MainPage falls back to a placeholder image when
                        // this value is not a valid absolute URI.
                        Oft.Imagem =  Img.Attributes["data-src"].Value.Trim();
                    }

                    var estrelas = item.SelectSingleNode(".//div[@class='k6AFYd']//div[@class='pf5lIe']//div[@role='img']");
                    if (estrelas != null)
                    {
                        Oft.Estrelas = estrelas.Attributes["aria-label"].Value.Trim();
                    }

                    ListaOfertas.Add(Oft);
                }


                UserDialogs.Instance.HideLoading();

                return ListaOfertas;
            }
            catch (Exception)
            {
                return null;
            }
        }     
       
    }
}
