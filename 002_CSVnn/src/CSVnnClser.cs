/*
 * Loads an image classification network from a pair of model files and runs it on single images.
 * The constructor first checks a cut-off date, then checks the file extensions, then writes a
 * byte-shifted copy of the ".net" file to a temporary path, loads that copy with the ".dat" file
 * as a Caffe network, and deletes the copy. Every failure prints a message, waits for a key and
 * ends the process with its own exit code. After construction, each classify call stores the best
 * class index, its score and the inference time in the public fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using OpenCvSharp.Dnn;

namespace CSVnn
{
	public class CSVnnClser
	{
		/// <summary>
		/// Class index with the highest score from the latest classify call.
		/// </summary>
		public int idx;
		public float prob;
		/// <summary>
		/// Milliseconds spent in the latest forward pass, as reported by the network's performance
		/// profile; zero until classify runs.
		/// </summary>
		public float infer_time;

		public CSVnnClser(string f_net, string f_dat, int type, float alpha, OpenCvSharp.Size input_size, OpenCvSharp.Scalar mean_v, float min_prob)
		{
			if (!checkLicense(2020, 5, 31))
			{
				Console.WriteLine("********************** license failed, please contact with Developer to get Msg @WX:5550100 **********************");
				Console.ReadKey();
				Environment.Exit(-100);
			}

            // Compares the three characters after the last dot, so "a.net" and "b.dat" pass.
            if (f_net.Substring(f_net.LastIndexOf('.') + 1, 3) != "net"
            || f_dat.Substring(f_dat.LastIndexOf('.') + 1, 3) != "dat")
            {
                Console.WriteLine(" ---> error with model");
                Console.ReadKey();
                Environment.Exit(-13);
            }

            if (!File.Exists(f_net))
            {
                Console.WriteLine("Cls Model file opening failed !!");
                Console.ReadKey();
                Environment.Exit(-200);
            }

            FileStream finNet = new FileStream(f_net, FileMode.Open);
            if (!finNet.CanRead)
            {
                Console.WriteLine("Cls Model file opening failed !!");
                Console.ReadKey();
                Environment.Exit(-13);
            }
            
            // Relative to the working directory, so a "model" folder must exist there. The stale
            // copy is deleted first because FileMode.OpenOrCreate does not truncate, and a longer
            // old file would leave trailing bytes after the new content.
            String tmpNet = @"model/tmp.net";
            if (File.Exists(tmpNet))
            {
                File.Delete(tmpNet);
            }

            FileStream foutNet = new FileStream(tmpNet, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            if (!foutNet.CanWrite)
            {
                Console.WriteLine("Det Model file opening failed !!");
                Console.ReadKey();
                Environment.Exit(-13);
            }

            // Writes every byte of the model file through the shift with key 13; both streams must
            // be closed before the network reads the temporary file.
            CSVnnClsdeclassifyFile(finNet, foutNet, 13);
            finNet.Close();
            foutNet.Close();

            frame_type = type;
            // Only type 1 (Caffe) is accepted here; any other value ends the process.
            if (frame_type == 1)
            {
                net = CvDnn.ReadNetFromCaffe(tmpNet, f_dat);
            }
            else
            {
                Console.WriteLine("--->error with model !!");
                Console.ReadKey();
                Environment.Exit(-14);
            }

            if (File.Exists(tmpNet))
            {
                File.Delete(tmpNet);
            }
            net.SetPreferableBackend(Backend.OPENCV);
			net.SetPreferableTarget(Target.CPU);

			this.alpha = alpha;
            this.input_size = input_size;
			this.mean_v = mean_v;
			this.min_prob = min_prob;
			infer_time = 0;
		}

		/// <summary>
		/// Returns true through the given day and false from the next day on, comparing year, then
		/// month, then day, against the local clock.
		/// </summary>
		private bool checkLicense(int year, int month, int day)
        {
            DateTime current_date = new DateTime();
            current_date = DateTime.Now;

            int current_year = current_date.Year;
            int current_month = current_date.Month;
            int current_day = current_date.Day;

            if (current_year > year
                || current_year == year && current_month > month
                || current_year == year && current_month == month && current_day > day)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Subtracts the key as an unsigned 16-bit char and wraps values that are not printable
        /// (except newline) by adding 95. For example, with key 13, byte 45 becomes 32 and is kept;
        /// 40 becomes 27 and then 122; 139 becomes 126 and then 221; 10 wraps to 65533, and 65533 +
        /// 95 wraps to 92.
        /// </summary>
        private char CSVnnClsdeclassifyChar(char decChar, int key)
        {
            decChar -= (char)key;
            if ((decChar <= 31 && decChar != '\n') || decChar >= '~')
            {
                decChar = (char)(decChar - 32 + 127);
            }
            return decChar;
        }

        private void CSVnnClsdeclassifyFile(FileStream inFile, FileStream outFile, int key)
        {
            char input = ' ';
            char output = ' ';

            // The loop is driven by the stream length, so exactly that many bytes are read and
            // written.
            int length = (int)inFile.Length;

            while ((length--) > 0)
            {
                input = (char)inFile.ReadByte();
                output = CSVnnClsdeclassifyChar(input, key);
                outFile.WriteByte((byte)output);
            }
        }

        /// <summary>
        /// GetUnconnectedOutLayers returns 1-based layer ids, hence the minus one when indexing the
        /// 0-based name array.
        /// </summary>
        private List<string> getOutputsNames(Net net)
		{
			List<string> names = new List<string>();
			if (names.Count == 0)
			{
                int[] outLayers = net.GetUnconnectedOutLayers();
				string[] layersNames = net.GetLayerNames();
                for (int i = 0; i < outLayers.Length; ++i)
                {
                    names.Add(layersNames[outLayers[i] - 1]);
                }
            }

            return names;
		}

		/// <summary>
		/// Scales the image by alpha, resizes it to input_size and subtracts mean_v without
		/// swapping channels. It then runs one forward pass and returns the column of the highest
		/// output value as the class index.
		/// </summary>
		public int classify(OpenCvSharp.Mat mat)
		{
			OpenCvSharp.Mat inputBlob = new OpenCvSharp.Mat();

            if (frame_type == 1)
            {
				inputBlob = CvDnn.BlobFromImage(mat, alpha, input_size, mean_v, false, false);
            }
            else
            {
                Console.WriteLine(" ---> error with frame_type!!");
                Console.ReadKey();
                Environment.Exit(-15);
            }

            if (inputBlob.Empty())
            {
                Console.WriteLine(" ---> error with blob!!");
                Console.ReadKey();
                Environment.Exit(-16);
            }
            
			// Set the network input.
            net.SetInput(inputBlob, "");

			// Make forward pass, compute output.
			OpenCvSharp.Mat output = net.Forward();

			double[] layersTimings;
			// Tick frequency divided by 1000 gives ticks per millisecond, so the profile's tick
			// count becomes milliseconds.
			double freq = OpenCvSharp.Cv2.GetTickFrequency() / 1000;
			infer_time = (float)(net.GetPerfProfile(out layersTimings) / freq);

			OpenCvSharp.Point minLoc = new OpenCvSharp.Point(-1, -1);
			OpenCvSharp.Point maxLoc = new OpenCvSharp.Point(-1, -1);
			double min;
			double max;

			// Flattening the output to one channel and one row makes maxLoc.X the position of the
			// top score across all classes.
			OpenCvSharp.Cv2.MinMaxLoc(output.Reshape(1, 1), out min, out max, out minLoc, out maxLoc);

			prob = (float)max;
			idx = maxLoc.X;

			return maxLoc.X;
		}

		private Net net;
        private float alpha;
		private OpenCvSharp.Size input_size;
        private OpenCvSharp.Scalar mean_v;
		private float min_prob;
		private int frame_type;
	};
}
