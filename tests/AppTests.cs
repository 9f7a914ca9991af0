/*
 * Runs the whole app through Program.Main with Console redirected. Standard input supplies the
 * image taps, and the tests check the printed page, ads, alerts and browser lines. Each store is a
 * local HttpListener serving fixed HTML, or a free port with nothing listening. Console,
 * DataService.Loja and the host's static state are shared, so the tests run one at a time.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GooglePlay;
using GooglePlay.Host;
using Xunit;

// The host, the store's address and Console are shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AppTests
{
    const string Alerta = "Erro: Ocorreu um erro, já estamos verificando o problema. [OK]";
    const string Anuncio = "[interstitial ad shown]";

    static readonly string PaginaDaLoja = File.ReadAllText(Path.Combine(AppContext.BaseDirectory,
        "../../../../stubs/play/store/apps/collection/promotion_3002a18_gamesonsale"));

    /// <summary>
    /// Port 0 makes the OS pick a free port. The listener is stopped at once, so the returned
    /// address refuses connections until something else binds it.
    /// </summary>
    static string PortaLivre()
    {
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        var porta = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        return "http://127.0.0.1:" + porta;
    }

    // Serves html for every address on a free port of 127.0.0.1 and returns that address.
    static string Servir(string html)
    {
        var endereco = PortaLivre();
        var servidor = new HttpListener();
        servidor.Prefixes.Add(endereco + "/");
        servidor.Start();
        // This loop runs for the rest of the test run. Every request, whatever its path, gets the
        // same body.
        Task.Run(async () =>
        {
            while (true)
            {
                var contexto = await servidor.GetContextAsync();
                var corpo = Encoding.UTF8.GetBytes(html);
                contexto.Response.OutputStream.Write(corpo, 0, corpo.Length);
                contexto.Response.Close();
            }
        });
        return endereco;
    }

    /// <summary>
    /// Main returns only once standard input ends, so entrada holds all the taps. Passing saida
    /// lets a caller read the output while Main is still running.
    /// </summary>
    static string Rodar(string entrada, string loja, StringWriter saida = null)
    {
        saida ??= new StringWriter();
        Console.SetOut(saida);
        Console.SetIn(new StringReader(entrada));
        Program.Main(new[] { loja });
        return saida.ToString();
    }

    /// <summary>
    /// Fetches the offers directly, without the page or the host, from a server holding html.
    /// </summary>
    static Task<System.Collections.Generic.List<Ofertas>> Buscar(string html)
    {
        DataService.Loja = Servir(html);
        return DataService.BuscainformacoesAsync();
    }

    [Fact]
    public void StartShowsTitleBannersAdAndAlertWhenStoreIsUnreachable()
    {
        // Nothing listens on this port, so the fetch fails and the alert ends Main's UI loop.
        var saida = Rodar("", PortaLivre());

        Assert.Contains("Jogos em Promoção", saida);
        Assert.Contains("[banner Standardbanner]", saida);
        Assert.Contains("[banner MediumRectangle]", saida);
        Assert.Contains(Anuncio, saida);
        Assert.Contains(Alerta, saida);

        // A store that answers only once the page is shown: the start does not wait for it.
        var parada = new TcpListener(IPAddress.Loopback, 0);
        // This listener accepts the app's connection but never answers it.
        parada.Start();
        var escrita = new StringWriter();
        var mostrouAntes = Task.Run(() =>
        {
            // The connection stays open while the task waits up to ten seconds for the second
            // banner. The client is closed only afterwards, which fails the fetch so Main can end.
            // Console.Out's lock is held while escrita is read.
            using (parada.AcceptTcpClient())
            {
                parada.Stop();
                return SpinWait.SpinUntil(() => { lock (Console.Out) return escrita.ToString().Contains("[banner MediumRectangle]"); }, 10000);
            }
        });
        Rodar("", "http://" + parada.LocalEndpoint, escrita);
        // True means the banner was printed while the store had not yet answered.
        Assert.True(mostrouAntes.Result);
    }

    [Fact]
    public void ListsEveryOfferOfTheStorePage()
    {
        // Removing carriage returns makes the expected newlines match on every OS.
        var saida = Rodar("", Servir(PaginaDaLoja)).Replace("\r", "");

        Assert.Contains("Corrida Turbo\n[image 1] https://imagens.example/corrida.png\nClassificação: 4,5 estrelas de cinco\nDE: R$ 10,99 POR: R$ 1,99\n----------\n", saida);
        // For this offer the test expects a fixed default image address and an empty rating line.
        Assert.Contains("Xadrez Mestre\n[image 2] https://4.bp.blogspot.com/-Deog3V095uo/Vu19VXyGwFI/AAAAAAAAAm8/TOKVhPqgwmI1oBFNTV-Cxdgnzu9fpn3Mg/s1600/sem-foto.gif\n\nDE: R$ 5,49 POR: R$ 2,49\n----------\n", saida);
        Assert.Contains("Quebra-Cabeça\n[image 3] https://imagens.example/quebra.png\nClassificação: 3,8 estrelas de cinco\nDE: R$ 7,99 POR: R$ 0,00\n----------\n", saida);
        Assert.Contains("[loading dialog hidden]", saida);
        Assert.DoesNotContain(Alerta, saida);
    }

    [Fact]
    public void TappingAnImageShowsAnAdThenOpensItsOffer()
    {
        var loja = Servir(PaginaDaLoja);
        // Taps image 2, then image 1, so the expected output lists the chess offer before the
        // racing one.
        var saida = Rodar("2\n1\n", loja).Replace("\r", "");

        // 11 is the length of the ten dashes plus the newline, so only the output printed after
        // the last offer remains.
        var toques = saida.Substring(saida.LastIndexOf("----------\n") + 11);
        Assert.Equal(Anuncio + "\n[browser opens] " + loja + "/store/apps/details?id=com.exemplo.xadrez\n"
            + Anuncio + "\n[browser opens] " + loja + "/store/apps/details?id=com.exemplo.corrida\n", toques);

        // An offer without a title link: the tap shows the ad and opens nothing.
        saida = Rodar("1\n", Servir("<html><body><div class='ZmHEEd '><div class='ImZGtf mpg5gc'></div></div></body></html>"));
        // The single offer has no link, so the last line after the separator is the ad.
        Assert.EndsWith("----------\n" + Anuncio + "\n", saida.Replace("\r", ""));
    }

    [Fact]
    public async Task DataServiceReadsEachOfferAndFailsWithNull()
    {
        // The test expects null when the page has no ZmHEEd container, and also when a title link
        // has no name element.
        Assert.Null(await Buscar("<html><body><div class='ImZGtf mpg5gc'></div></body></html>"));
        Assert.Null(await Buscar("<html><body><div class='ZmHEEd '><div class='ImZGtf mpg5gc'><div class='k6AFYd'><div class='bQVA0c'>"
            + "<a href='/x'>sem nome</a></div></div></div></div></body></html>"));

        var ofertas = await Buscar("<html><body><div class='ZmHEEd '><div class='ImZGtf mpg5gc'></div>"
            + "<div class='ImZGtf mpg5gc'><div class='k6AFYd'><div class='bQVA0c'><a href='/store/apps/details?id=a'>"
            + "<div class='WsMG1c nnK0zc'>A</div></a></div></div><div class='LCATme'><span class='VfPpfd ZdBevf i5DZme'>R$ 1,00</span></div></div>"
            + "</div></body></html>");

        // The empty first block still counts as an offer with all fields null. The relative link
        // is joined to DataService.Loja, and a missing old price becomes an empty string.
        Assert.Equal(2, ofertas.Count);
        Assert.Null(ofertas[0].Nome);
        Assert.Null(ofertas[0].Link);
        Assert.Null(ofertas[0].PrecoDe);
        Assert.Null(ofertas[0].Imagem);
        Assert.Equal(DataService.Loja + "/store/apps/details?id=a", ofertas[1].Link);
        Assert.Equal("", ofertas[1].PrecoDe);
        Assert.Equal("R$ 1,00", ofertas[1].PrecoPor);
    }

    [Fact]
    public void DecodeTurnsHtmlEntitiesIntoCharacters()
    {
        Assert.Equal("a & b", "a &amp; b".Decode());
    }
}
