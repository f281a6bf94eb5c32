using System.Collections.Generic;
using System.IO;

namespace CommManager.CusCls
{
    /// <summary>
    /// Records one data series (the speed samples of a recording) to a file and reads it back
    /// for playback. The file holds the values as doubles, one after another.
    /// </summary>
    public class SingleDataLogor
    {
        /// <summary>
        /// The values read by Open.
        /// </summary>
        public List<double> dic = new List<double>();

        /// <summary>
        /// The file AppendItems writes to.
        /// </summary>
        public string FilePath { get; set; }

        public void Open(string path)
        {
            FilePath = path;
            dic = new List<double>();
            using (BinaryReader br = new BinaryReader(File.OpenRead(path)))
            {
                while (br.BaseStream.Position + 8 <= br.BaseStream.Length)
                    dic.Add(br.ReadDouble());
            }
        }

        public void AppendItems(List<double> items)
        {
            using (BinaryWriter bw = new BinaryWriter(new FileStream(FilePath, FileMode.Append, FileAccess.Write)))
            {
                foreach (double v in items)
                    bw.Write(v);
            }
        }
    }
}
