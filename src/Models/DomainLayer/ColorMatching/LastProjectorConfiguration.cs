/*
 * Holds a color-matching result and moves it between two forms: the loose files Tweak.bin and
 * ParameterPj{n}.bin, and one combined binary file. The constructor that takes projectors reads
 * the loose files. SaveToBinaryFile and LoadFromBinaryFile write and read the combined file in one
 * fixed order. CreateTweakBinaryFile and CreateTweakParamBinaryFile write the loose files out
 * again under the same names. The combined file holds a 16-char name and a 16-char version, the
 * projector count, and the Tweak.bin size and bytes. After these, each projector has a 16-char
 * serial number and product name, its ID, and its parameter size and bytes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MultiProjectionAutoAlignment.Models.InfrastructureLayer;

namespace MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching;

public class LastProjectorConfiguration : IBinaryFileSerializable{
    /// <summary>
    /// クラス名
    /// </summary>
    private const string ConstClassName = "PjConfiguration";
    /// <summary>
    /// Fixed at 16 chars because SaveToBinaryFile writes the whole array and LoadFromBinaryFile
    /// reads back exactly 16 chars.
    /// </summary>
    private char[] _className = new char[16];

    // クラス名
    public char[] ClassName {
        get {

            return _className;
        }
        set {
            // Values longer than 16 chars are dropped without error, leaving the old contents.
            // Shorter values are copied to the front and followed by one '\0'; e.g.
            // "PjConfiguration" (15 chars) fills slots 0-14 and sets slot 15 to '\0'.
            if( value.Length > _className.Length ){
                // サイズオーバー
                return;
            }

            // コピー
            System.Array.Copy( value , _className , value.Length ) ;
            if( value.Length < _className.Length ){
                // マイナス１は終端文字
                _className[value.Length] = '\0' ;
            }
        }
    }

    /// <summary>
    /// クラスバージョン情報
    /// </summary>
    private const string ConstClassVersion = "0.0001";

    private char[] _classVersion = new char[16];

    /// <summary>
    /// クラスバージョン情報
    /// </summary>
    public char[] ClassVersion {
        get {
            return _classVersion;
        }
        set {
            if( value.Length > _classVersion.Length ){
                // サイズオーバー
                return;
            }

            // コピー
            System.Array.Copy( value , _classVersion , value.Length ) ;
            if( value.Length < _classVersion.Length ){
                // マイナス１は終端文字
                _classVersion[value.Length] = '\0' ;
            }
        }
    }

    

    /// <summary>
    /// プロジェクター数
    /// </summary>
    public uint ProjectorNum { get; private set; }

    /// <summary>
    /// Tweak.binのサイズ
    /// </summary>
    public uint TweakBinarySize { get; private set; }

    /// <summary>
    /// Tweak.binの実体
    /// </summary>
    public byte[] TweakBinaryData { get; private set; }

    /// <summary>
    /// 各プロジェクタ情報
    /// </summary>
    public  LastProjectorConfigurationInfo[] ProjectorInfos {get; private set;}

    public LastProjectorConfiguration()
    {
        ClassName = ConstClassName.ToCharArray();
        ClassVersion = ConstClassVersion.ToCharArray();
        ProjectorNum = 0;
        ProjectorInfos = new List<LastProjectorConfigurationInfo>().ToArray();
    }

    /// <summary>
    /// Reads tweakInputAdjustOutputDirectory + "Tweak.bin", then tweakInputLastSavedParamsDirectory
    /// + "ParameterPj{n}.bin" for the n-th projector, counting from 1. Both directory strings must
    /// end with a separator. Array order therefore decides each projector's ID and parameter file,
    /// and any missing file throws.
    /// </summary>
    public LastProjectorConfiguration( Projector[] projectors,string tweakInputAdjustOutputDirectory,string tweakInputLastSavedParamsDirectory)
    {
        var binPath = tweakInputAdjustOutputDirectory + "Tweak.bin";
        using var fs = new FileStream(binPath, FileMode.Open, FileAccess.Read);
        var bin = new BinaryReader(fs);

        ClassName = ConstClassName.ToCharArray();
        ClassVersion = ConstClassVersion.ToCharArray();
        ProjectorNum = (uint)projectors.Length;

        var tweakFileInfo = new FileInfo(binPath);
        TweakBinarySize = (uint)tweakFileInfo.Length;
        TweakBinaryData = new byte[(int)TweakBinarySize];
        // Calls ReadByte once for each element of a zeroed array sized to the file, so exactly the
        // file's length is read.
        TweakBinaryData = TweakBinaryData.Select((i) => bin.ReadByte()).ToArray();

        var infos = new List<LastProjectorConfigurationInfo>();
        var cmId = 1;
        foreach (var pjInfo in projectors)
        {
            var info = new LastProjectorConfigurationInfo();
            info.SerialNumber = pjInfo.ProjectorSerialNumber.ToCharArray();
            info.ProductName = pjInfo.ProductCode.ToCharArray();
            info.ColorMatcingId = (uint)cmId;

            var tweakParamPath = tweakInputLastSavedParamsDirectory + "ParameterPj" + cmId.ToString() + ".bin";
            using var pjFs = new FileStream(tweakParamPath, FileMode.Open, FileAccess.Read);
            var pjBin = new BinaryReader(pjFs);
            var infoTweakPrameter = new FileInfo(tweakParamPath);
            info.TweakParamBinarySize = (uint)infoTweakPrameter.Length;
            info.TweakParamBinaryData = new byte[(int)info.TweakParamBinarySize];
            info.TweakParamBinaryData = info.TweakParamBinaryData.Select((i) => pjBin.ReadByte()).ToArray();
            cmId++;
            infos.Add(info);
            pjFs.Close();
        }
        ProjectorInfos = infos.ToArray();
        fs.Close();
    }

    /// <summary>
    /// ファイルから読み込み
    /// </summary>
    /// <returns>true:成功 / false:失敗</returns>
    public bool LoadFromBinaryFile( string filePath ){
        try{
            using var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            var bin = new BinaryReader(fs);

            // Each field is assigned as soon as it is read, so a failure part way through leaves
            // earlier fields changed even though false is returned.
            ClassName = bin.ReadChars(16);
            ClassVersion = bin.ReadChars(16);
            ProjectorNum = bin.ReadUInt32();
            TweakBinarySize = bin.ReadUInt32();
            TweakBinaryData = new byte[(int)TweakBinarySize];
            // ReadBytes returns a shorter array, rather than throwing, when the stream ends early.
            TweakBinaryData = bin.ReadBytes((int)TweakBinarySize);

            var infos = new List<LastProjectorConfigurationInfo>();
            for (uint i = 0; i < ProjectorNum; i++)
            {
                var info = new LastProjectorConfigurationInfo();
                info.SerialNumber = bin.ReadChars(16);
                info.ProductName = bin.ReadChars(16);
                info.ColorMatcingId = bin.ReadUInt32();
                info.TweakParamBinarySize = bin.ReadUInt32();
                info.TweakParamBinaryData = new byte[(int)info.TweakParamBinarySize];
                info.TweakParamBinaryData = bin.ReadBytes((int)info.TweakParamBinarySize);
                infos.Add(info);
            }

            ProjectorInfos = infos.ToArray();
            fs.Close();
            return true;
        }
        catch (System.Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// ファイルへ書き込み
    /// </summary>
    /// <returns>true:成功</returns>
    public bool SaveToBinaryFile( string filePath ){

        try{
            using var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            var bin = new BinaryWriter(fs);
            bin.Write(ClassName);
            bin.Write(ClassVersion);
            bin.Write(ProjectorNum);
            // The stored size is written, not TweakBinaryData.Length; LoadFromBinaryFile reads
            // this many bytes back, so the two must agree.
            bin.Write(TweakBinarySize);
            bin.Write(TweakBinaryData);

            foreach (var item in ProjectorInfos)
            {
                bin.Write(item.SerialNumber);
                bin.Write(item.ProductName);
                bin.Write(item.ColorMatcingId);
                bin.Write(item.TweakParamBinarySize);
                bin.Write(item.TweakParamBinaryData);
            }

            fs.Close();
            return true;
        }
        catch( System.Exception ){
            // Rethrows, so a failure reaches the caller as an exception and false is never
            // returned.
            throw ;
        }
    }

    public bool CreateTweakBinaryFile(string fileDirectory)
    {
        var binPath = fileDirectory + "Tweak.bin";
        try
        {
            using var fs = new FileStream(binPath, FileMode.Create, FileAccess.Write);
            var bin = new BinaryWriter(fs);
            
            bin.Write(TweakBinaryData);
            
            fs.Close();
            return true;
        }
        catch( System.Exception )
        {
            throw ;
        }
    }

    public bool CreateTweakParamBinaryFile(LastProjectorConfigurationInfo[] pjInfos, string fileDirectory)
    {
        try
        {
            foreach (var info in pjInfos)
            {
                // Uses the same name pattern the constructor reads, numbered by ColorMatcingId: ID
                // 2 writes ParameterPj2.bin. Infos that share an ID overwrite the same file.
                var tweakParamPath = fileDirectory + "ParameterPj" + info.ColorMatcingId + ".bin";
                using var pjFs = new FileStream(tweakParamPath, FileMode.Create, FileAccess.Write);
                var pjBin = new BinaryWriter(pjFs);
                pjBin.Write(info.TweakParamBinaryData);
                pjFs.Close();
            }
            return true;
        }
        catch( System.Exception )
        {
            throw ;
        }
    }
}
