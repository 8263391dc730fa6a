/*
 * Builds a preview image of the projection blocks from label TIFF files in a per-user
 * detect-output folder. The white region of each label is filled white on a black canvas, and the
 * chosen target block or blocks are then filled red on top. GetLabelImageNames must run first,
 * because both FillImage overloads read only the list it stores; with an empty list they throw
 * when sizing the canvas from the first image. The result is published through OutputImage, whose
 * setter raises the BindableBase change notification so a bound view can show it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using MultiProjectionAutoAlignment.MVVMUtilities;
using OpenCvSharp;
using OpenCvSharp.Extensions;

namespace MultiProjectionAutoAlignment.Models.DomainLayer.ColorMatching;

public class LabelImage : BindableBase
{
    public LabelImage()
    {
        LabelImageNames = new List<string>();
        var localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        _directory = Path.Combine(localAppData, "ExampleVendor", "Multi-projection Support Software", "ColorMatching");
        // The trailing separator matters: FillImage appends file names such as "Label3.tif"
        // straight onto this string.
        _detectOutputDirectory = _directory + "/" + "DetectData/Output" + "/";
    }

    private string _detectOutputDirectory;
    private string _directory;
    /// <summary>
    /// Full paths of the label files found by GetLabelImageNames; empty until that method runs.
    /// </summary>
    private List<string> LabelImageNames;


    private ImageSource _outputImage;

    public ImageSource OutputImage
    {
        get => _outputImage;
        set => SetProperty(ref _outputImage, value);
    }

    public  void GetLabelImageNames() 
    {
        // Throws if the output folder does not exist. Contains(".tif") matches anywhere in the
        // path, so a ".tiff" file also passes.
        var files = Directory.GetFiles(_detectOutputDirectory);
        LabelImageNames = files.Where<string>(f => f.Contains(".tif")).ToList();
    }

    /// <summary>
    /// Fills every label except "Label{targetId}.tif" white, then fills that one red. For targetId
    /// 3, "Label3.tif" is skipped in the first pass and read by its built path in the second, so it
    /// must exist in the output folder.
    /// </summary>
    public  void FillImage(int targetId) 
    {
        var labelMatList = new List<Mat>();

        try
        {
            foreach (var labelName in LabelImageNames)
            {
                var fileName = Path.GetFileName(labelName);
                if(fileName != "Label" + targetId.ToString() + ".tif" )
                {
                    labelMatList.Add(Cv2.ImRead(labelName, ImreadModes.Color));
                }
            }
            using var targetLabelMat = Cv2.ImRead(_detectOutputDirectory + "Label" + targetId.ToString() + ".tif", ImreadModes.Color);
            
            // The canvas takes the size of the first non-target label. If the target file is the
            // only label, or there are none, labelMatList[0] throws ArgumentOutOfRangeException.
            using var canvas = new Mat(labelMatList[0].Size(), MatType.CV_8UC3, new Scalar(0));
            var pointlist = new List<OpenCvSharp.Point>();
            var targetPointlist = new List<OpenCvSharp.Point>();
            
            foreach (var labelMat in labelMatList)
            {
                // The list is reused, so it is cleared for each label; only that label's pixels
                // form its polygon.
                pointlist.Clear();
                var labelMatIndexer = labelMat.GetGenericIndexer<Vec3b>();
                for (var row = 0; row < labelMat.Rows; row++)
                {
                    for (var col = 0; col < labelMat.Cols; col++)
                    {
                        var color = labelMatIndexer[row, col];
                        // Only pure white (255,255,255) counts; channel order does not matter
                        // because all three must be 255.
                        if (color[0] == 255 && color[1] == 255 && color[2] == 255)
                        {
                            pointlist.Add(new OpenCvSharp.Point(col, row));//ここで取得した白色領域のピクセル座標を取得している
                        }
                    }
                }
                // All white pixels, in row-major order, become the vertices of a single polygon
                // that FillPoly fills.
                var points = new List<List<OpenCvSharp.Point>>(){pointlist};
                Cv2.FillPoly(canvas, points, Scalar.White);//取得した座標群を結んでできる領域を白く塗りつぶしている
            }
            
            //最後に詳細位置合わせを実施するブロックを赤色でベタ塗りする
                var targetLabelMatIndexer = targetLabelMat.GetGenericIndexer<Vec3b>();
                for (int row = 0; row < targetLabelMat.Rows; row++)
                {
                    for (int col = 0; col < targetLabelMat.Cols; col++)
                    {
                        var color = targetLabelMatIndexer[row, col];
                        if (color[0] == 255 && color[1] == 255 && color[2] == 255)
                        {
                            targetPointlist.Add(new OpenCvSharp.Point(col, row));//ここで取得した白色領域のピクセル座標を取得している
                        }
                    }
                }
                var targetPoints = new List<List<OpenCvSharp.Point>>() { targetPointlist };
                // Drawn after all the white fills, so red overwrites white where the target
                // overlaps other labels.
                Cv2.FillPoly(canvas, targetPoints, Scalar.Red);//取得した座標群を結んでできる領域を赤く塗りつぶしている

            OutputImage = canvas.ToBitmapSource();
        }
        finally 
        {
            // Releases the label Mats even when a read or fill throws; the canvas and target Mat
            // are released by their using declarations.
            foreach (var labelMat in labelMatList)
            {
                labelMat?.Dispose();
            }
        }
    }

    /// <summary>
    /// Every label, targets included, is first drawn white, and each file named "Label{id}.tif" for
    /// an id in targetIdList is then drawn red. A null list is treated as empty, which gives an
    /// all-white result. IDs with no matching file are skipped, and a repeated id reads and fills
    /// its file again.
    /// </summary>
    public  void FillImage(int[] targetIdList) 
    {
        if (targetIdList == null) targetIdList = new int[0];

        var labelMatList = new List<Mat>();//回りのブロック
        var targetLabelMatList = new List<Mat>();//ターゲットのブロック
        try
        {
            foreach (var labelName in LabelImageNames)
            {
                labelMatList.Add(Cv2.ImRead(labelName, ImreadModes.Color));
            }
            foreach (var targetId in targetIdList)
            {
                foreach (var labelName in LabelImageNames)
                {
                    var fileName = Path.GetFileName(labelName);
                    if (fileName == "Label" + targetId.ToString() + ".tif")
                    {
                        targetLabelMatList.Add(Cv2.ImRead(labelName, ImreadModes.Color));
                    }
                }
            }

            
            // Sized from the first label; throws ArgumentOutOfRangeException when LabelImageNames
            // is empty.
            using var canvas = new Mat(labelMatList[0].Size(), MatType.CV_8UC3, new Scalar(0));//なぞった後のMatを定義
            var pointlist = new List<OpenCvSharp.Point>();
            var targetPointlist = new List<OpenCvSharp.Point>();
            
            foreach (var labelMat in labelMatList)//各ブロックごとになぞる
            {
                pointlist.Clear();
                var labelMatIndexer = labelMat.GetGenericIndexer<Vec3b>();//Matデータへのインデクサ
                for (int row = 0; row < labelMat.Rows; row++)
                {
                    for (int col = 0; col < labelMat.Cols; col++)
                    {
                        var color = labelMatIndexer[row, col];
                        if (color[0] == 255 && color[1] == 255 && color[2] == 255)
                        {
                            pointlist.Add(new OpenCvSharp.Point(col, row));//ここで取得した白色領域のピクセル座標を取得している
                        }
                    }
                }
                var points = new List<List<OpenCvSharp.Point>>(){pointlist};
                Cv2.FillPoly(canvas, points, Scalar.White);//取得した座標群を結んでできる領域を白く塗りつぶしている
            }
            
            //最後に詳細位置合わせを実施するブロックを赤色でベタ塗りする
                foreach (var targetLabelMat in targetLabelMatList) 
                {
                    targetPointlist.Clear();
                    var targetLabelMatIndexer = targetLabelMat.GetGenericIndexer<Vec3b>();
                    for (int row = 0; row < targetLabelMat.Rows; row++)
                    {
                        for (int col = 0; col < targetLabelMat.Cols; col++)
                        {
                            var color = targetLabelMatIndexer[row, col];
                            if (color[0] == 255 && color[1] == 255 && color[2] == 255)
                            {
                                targetPointlist.Add(new OpenCvSharp.Point(col, row));//ここで取得した白色領域のピクセル座標を取得している
                            }
                        }
                    }
                    // A target with no white pixels is not filled, so FillPoly is never given an
                    // empty polygon.
                    if(targetPointlist.Count > 0)
                    {
                        var targetPoints = new List<List<OpenCvSharp.Point>>() { targetPointlist };
                        Cv2.FillPoly(canvas, targetPoints, Scalar.Red);//取得した座標群を結んでできる領域を赤く塗りつぶしている
                    }
                }

            OutputImage = canvas.ToBitmapSource();
        }
        finally
        {
            // Releases every Mat read for either list, including extra copies read for repeated
            // ids, even when an exception is thrown.
            foreach (var labelMat in labelMatList.Concat(targetLabelMatList))
            {
                labelMat?.Dispose();
            }
        }
    }
}
