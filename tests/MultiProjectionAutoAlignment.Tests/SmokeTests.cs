using Xunit;
namespace MultiProjectionAutoAlignment.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void OpenCvLoads()
        {
            using var m = new OpenCvSharp.Mat(2, 2, OpenCvSharp.MatType.CV_8UC1, OpenCvSharp.Scalar.All(3));
            Assert.Equal(12, (int)OpenCvSharp.Cv2.Sum(m).Val0);
        }
    }
}
