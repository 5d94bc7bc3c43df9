/*
 * Holds one file's path, version text and a long size value.
 */
namespace ZalreVan
{
  public class lista_aktualnych_plikow
  {
    public string sciezka { get; set; }
    public string wersja { get; set; }
    public long rozmiar { get; set; }
  }
}
