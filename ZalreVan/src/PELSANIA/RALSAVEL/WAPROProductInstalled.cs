using System.Collections.Generic;

namespace PELSANIA.RALSAVEL
{
    /// <summary>
    /// Program producenta zainstalowany na tym komputerze, z jedną instancją na każdy wpis odinstalowania.
    /// </summary>
    public class WAPROProductInstalled
    {
        /// <summary>
        /// Instancje programu.
        /// </summary>
        private readonly List<InstanceOfInstalledProduct> instancje = new List<InstanceOfInstalledProduct>();

        /// <summary>
        /// Tworzy program o podanym kodzie, na razie bez instancji.
        /// </summary>
        /// <param name="id">Kod programu.</param>
        public WAPROProductInstalled(ProductCodeId id)
        {
            Id = id;
        }

        /// <summary>
        /// Kod programu.
        /// </summary>
        public ProductCodeId Id { get; private set; }

        /// <summary>
        /// Instancje programu (wpisy odinstalowania).
        /// </summary>
        public IEnumerable<InstanceOfInstalledProduct> Instances
        {
            get { return instancje; }
        }

        /// <summary>
        /// Czy program ma choć jedną instancję.
        /// </summary>
        public bool IsInstalled
        {
            get { return instancje.Count > 0; }
        }

        /// <summary>
        /// Dodaje instancję programu.
        /// </summary>
        internal void dodaj(InstanceOfInstalledProduct instancja)
        {
            instancje.Add(instancja);
        }

        /// <summary>
        /// Nazwa kodu programu (do logów).
        /// </summary>
        public override string ToString()
        {
            return Id.ToString();
        }
    }

    /// <summary>
    /// Jedna instalacja programu: wartości jego wpisu odinstalowania w rejestrze.
    /// </summary>
    public class InstanceOfInstalledProduct
    {
        /// <summary>
        /// Tworzy instancję z wartości wpisu odinstalowania.
        /// </summary>
        public InstanceOfInstalledProduct(string displayName, string installLocation, string displayVersion)
        {
            DisplayName = displayName;
            InstallLocation = installLocation;
            DisplayVersion = displayVersion;
        }

        /// <summary>
        /// Wartość DisplayName.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Wartość InstallLocation: katalog programu.
        /// </summary>
        public string InstallLocation { get; private set; }

        /// <summary>
        /// Wartość DisplayVersion: wersja programu.
        /// </summary>
        public string DisplayVersion { get; private set; }
    }
}
