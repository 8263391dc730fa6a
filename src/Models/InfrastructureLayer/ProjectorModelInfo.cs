namespace MultiProjectionAutoAlignment.Models.InfrastructureLayer
{
    /// <summary>
    /// 投写機のモデル情報を管理します。
    /// </summary>
    public class ProjectorModelInfo
    {
        /// <summary>
        /// 製品シリーズを取得します。
        /// </summary>
        public Series Series { get; private set; }

        /// <summary>
        /// 解像度を取得します。
        /// </summary>
        public ResolutionType ResolutionType { get; private set; }

        /// <summary>
        /// 光源を取得します。
        /// </summary>
        public LightSource LightSource { get; private set; }

        /// <summary>
        /// 最新のファームウェアバージョンを取得します。
        /// </summary>
        public ProjectorFirmVersion ValidFirmVer { get; private set; }

        /// <summary>
        /// 製品シリーズ、解像度、光源、ファームウェアバージョンを指定して、<see cref="MultiProjectionAutoAlignment.Models.InfrastructureLayer.ProjectorModelInfo" />の
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="series">製品シリーズ。</param>
        /// <param name="resolutionType">解像度。</param>
        /// <param name="lightSource">光源。</param>
        /// <param name="validFirmVer">ファームウェアバージョン。</param>
        public ProjectorModelInfo(Series series, ResolutionType resolutionType, LightSource lightSource, ProjectorFirmVersion validFirmVer)
        {
            // All values are fixed at construction; no null check is made on validFirmVer.
            this.Series = series;
            this.ResolutionType = resolutionType;
            this.LightSource = lightSource;
            ValidFirmVer = validFirmVer;
        }
    }
}
