namespace MultiProjectionAutoAlignment.Models.DomainLayer
{
    using System;
    using System.Globalization;
    using System.Xml.Serialization;
    using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

    /// <summary>
    /// プロジェクターの各調整値を持つクラス
    /// </summary>
    [Serializable]
    public class ProjectorAdjustmentValue
    {
        /// <summary>
        /// Gets or sets the key stone.
        /// </summary>
        /// <value>FourCornerKeystone.</value>
        [XmlElement("FourCornerKeystone")]
        public FourCornerKeystone KeyStone { get; set; }

        /// <summary>
        /// シリアルナンバー
        /// </summary>
        [XmlElement("SerialNumber")]
        public string SerialNumber;

        /// <summary>
        /// Gets or sets the edgeblending top width.
        /// </summary>
        /// <value>上変のエッジブレディングの入力値</value>
        [XmlElement("EdgeblendingTop")]
        public int EdgeblendingTopWidth { get; set; }

        /// <summary>
        /// Gets or sets the edgeblending bottom width.
        /// </summary>
        /// <value>下変のエッジブレディングの入力値</value>
        [XmlElement("EdgeblendingBottom")]
        public int EdgeblendingBottomWidth { get; set; }

        /// <summary>
        /// Gets or sets the edgeblending left width.
        /// </summary>
        /// <value>左変のエッジブレディングの入力値</value>
        [XmlElement("EdgeblendingLeft")]
        public int EdgeblendingLeftWidth { get; set; }

        /// <summary>
        /// Gets or sets the edgeblending right width.
        /// </summary>
        /// <value>右変のエッジブレディングの入力値</value>
        [XmlElement("EdgeblendingRight")]
        public int EdgeblendingRightWidth { get; set; }

        /// <summary>
        /// Gets or sets the edgeblending top start.
        /// </summary>
        /// <value>上変のエッジブレディング描画開始座標</value>
        [XmlElement("EdgeblendingTopStart")]
        public int EdgeblendingTopStart { get; set; }

        /// <summary>
        /// Gets or sets the edgeblending bottom start.
        /// </summary>
        /// <value>下変のエッジブレディング描画開始座標</value>
        [XmlElement("EdgeblendingBottomStart")]
        public int EdgeblendingBottomStart { get; set; }

        /// <summary>
        /// Gets or sets the edgeblending left start.
        /// </summary>
        /// <value>左変のエッジブレディング描画開始座標</value>
        [XmlElement("EdgeblendingLeftStart")]
        public int EdgeblendingLeftStart { get; set; }

        /// <summary>
        /// Gets or sets the edgeblending right start.
        /// </summary>
        /// <value>右変のエッジブレディング描画開始座標</value>
        [XmlElement("EdgeblendingRightStart")]
        public int EdgeblendingRightStart { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectorAdjustmentValue"/> class.
        /// </summary>
        public ProjectorAdjustmentValue()
        {
            // KeyStone is never null after construction, which ToString relies on; a deserialized
            // or assigned null would make ToString throw.
            this.KeyStone = new FourCornerKeystone();
            this.SerialNumber = "";
            this.EdgeblendingTopWidth = 0;
            this.EdgeblendingBottomWidth = 0;
            this.EdgeblendingLeftWidth = 0;
            this.EdgeblendingRightWidth = 0;
            this.EdgeblendingTopStart = 0;
            this.EdgeblendingBottomStart = 0;
            this.EdgeblendingLeftStart = 0;
            this.EdgeblendingRightStart = 0;
        }

        /// <summary>
        /// オブジェクトの文字列表記を取得する
        /// </summary>
        /// <returns>文字列表記</returns>
        public override string ToString()
        {
            // Invariant culture keeps the numbers in the same format on any machine locale, so log
            // lines can be compared.
            return string.Format(
                CultureInfo.InvariantCulture,
                "serial[{0}] KeyStone[{1}] EdgeBlending Width[Top:{2},Bottom:{3},Left:{4},Right:{5}] EdgeBlending Start[Top:{6},Bottom:{7},Left:{8},Right:{9}]",
                this.SerialNumber,
                this.KeyStone.ToString(),
                this.EdgeblendingTopWidth,
                this.EdgeblendingBottomWidth,
                this.EdgeblendingLeftWidth,
                this.EdgeblendingRightWidth,
                this.EdgeblendingTopStart,
                this.EdgeblendingBottomStart,
                this.EdgeblendingLeftStart,
                this.EdgeblendingRightStart);
        }
    }
}
