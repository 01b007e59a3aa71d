/*
 * Detects objects in an image with either a Darknet (type 0) or a Caffe (type 1) network. It loads
 * the model the same way as the classifier: a date check, an extension check, then a byte-shifted
 * temporary copy of the ".net" file that is loaded and then deleted. Each detect call runs the
 * network and decodes its output rows into candidate class ids, scores and boxes in image pixels,
 * keeping only candidates above min_prob. It then either applies non-maximum suppression or keeps
 * all candidates. The results are written to the three public lists.
 */
using System;
using System.IO;
using System.Collections.Generic;
using OpenCvSharp.Dnn;

namespace CSVnn {
    public class CSVnnDetor {
		/// <summary>
		/// idxs, probs and boxes are parallel: the same position in each describes one detection.
		/// All three are refilled on every detect call.
		/// </summary>
		public List<int> idxs;
		public List<float> probs;
		public List<OpenCvSharp.Rect> boxes;
		/// <summary>
		/// Milliseconds for the network work in the latest detect call; zero until detect runs.
		/// </summary>
		public float infer_time;

		/// <summary>
		/// Same loading sequence and exit codes as the classifier constructor, except that type 0
		/// is also accepted. It also creates the result lists so that detect can clear them.
		/// </summary>
		public CSVnnDetor(string f_net, string f_dat, int type, float alpha, OpenCvSharp.Size input_size, OpenCvSharp.Scalar mean_v, float min_prob) 
		{
			if (!checkLicense(2020, 6, 1))
			{
				Console.WriteLine("********************** license failed, please contact with Mr Sample @WX:5550100 **********************");
				Console.ReadKey();
				Environment.Exit(-100);
			}

            if (f_net.Substring(f_net.LastIndexOf('.') + 1, 3) != "net"
                || f_dat.Substring(f_dat.LastIndexOf('.') + 1, 3) != "dat")
            {
                Console.WriteLine(" ---> error with model");
                Console.ReadKey();
                Environment.Exit(-13);
            }

            if (!File.Exists(f_net))
            {
                Console.WriteLine("Det Model file opening failed !!");
                Console.ReadKey();
                Environment.Exit(-200);
            }

            FileStream finNet = new FileStream(f_net, FileMode.Open);
            if (!finNet.CanRead)
            {
                Console.WriteLine("Det Model file opening failed !!");
                Console.ReadKey();
                Environment.Exit(-13);
            }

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

            CSVnnDetdeclassifyFile(finNet, foutNet, 13);
            finNet.Close();
            foutNet.Close();

            frame_type = type;
            // Type 0 reads the temporary file as a Darknet config and f_dat as its weights. Type 1
            // reads them as a Caffe prototxt and model.
            if (frame_type == 0)
            {
                net = CvDnn.ReadNetFromDarknet(tmpNet, f_dat);
            }
            else if (frame_type == 1)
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
			idxs = new List<int>();
			probs = new List<float>();
			boxes = new List<OpenCvSharp.Rect>();
		}

		/// <summary>
		/// nms_th selects the overlap threshold for suppression; values outside (0.1, 1) turn
		/// suppression off. Results are read from the public lists, not from the return value.
		/// </summary>
		public int detect(OpenCvSharp.Mat mat, float nms_th)
		{
			idxs.Clear();
			boxes.Clear();
			probs.Clear();
			
			List<int> candidateIdxs = new List<int>();
			List<float> candidateProbs = new List<float>();
			List<OpenCvSharp.Rect> candidateBoxes = new List<OpenCvSharp.Rect>();

			OpenCvSharp.Mat inputBlob = new OpenCvSharp.Mat();

            if (frame_type == 0)
            {
                // Darknet input is built with the red and blue channels swapped; Caffe input keeps
                // the image's channel order.
                inputBlob = CvDnn.BlobFromImage(mat, alpha, input_size, mean_v, true, false);
            }
            else if (frame_type == 1)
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

			double freq = OpenCvSharp.Cv2.GetTickFrequency() / 1000;
			double[] layersTimings;

			// Runs a forward pass for each unconnected output layer. Each output row is treated as
			// centre x, centre y, width, height (all relative to the image) and a fifth value,
			// followed by per-class scores.
			if (frame_type == 0)
			{
				List<OpenCvSharp.Mat> outs = new List<OpenCvSharp.Mat>();
				List<string> outBlobNames = getOutputsNames(net);
				for (int i = 0; i < outBlobNames.Count; i++)
				{
					outs.Add(net.Forward(outBlobNames[i]));
				}

				for (int i = 0; i < outs.Count; i++)
				{
					// Wraps the output's data as a rows-by-columns float matrix so that cells can
					// be read with At.
					OpenCvSharp.Mat out_i = OpenCvSharp.Mat.FromPixelData(outs[i].Size(0), outs[i].Size(1), OpenCvSharp.MatType.CV_32F, outs[i].Ptr(0));
					for (int j = 0; j < out_i.Rows; j++)
					{
						// Takes the class scores, which start at column 5; maxLoc.X is then the
						// class index within that slice.
						OpenCvSharp.Mat scores = outs[i].SubMat(j, j + 1, 5, outs[i].Cols);
						OpenCvSharp.Point minLoc = new OpenCvSharp.Point(-1, -1);
						OpenCvSharp.Point maxLoc = new OpenCvSharp.Point(-1, -1);
						double min;
						double max;
						OpenCvSharp.Cv2.MinMaxLoc(scores, out min, out max, out minLoc, out maxLoc);

						if (max > min_prob)
						{
							// Example: with a 640-pixel-wide image, cx 0.5 and width 0.2 give 320
							// and 128, so left = 320 - 64 = 256.
							int cx = (int)(out_i.At<float>(j, 0) * mat.Cols);
							int cy = (int)(out_i.At<float>(j, 1) * mat.Rows);
							int width = (int)(out_i.At<float>(j, 2) * mat.Cols);
							int height = (int)(out_i.At<float>(j, 3) * mat.Rows);

							int left = cx - width / 2;
							int top = cy - height / 2;

							candidateIdxs.Add(maxLoc.X);
							candidateProbs.Add((float)max);
							candidateBoxes.Add(new OpenCvSharp.Rect(left, top, width, height));
						}
						scores.Dispose();
					}
					out_i.Dispose();
					outs[i].Dispose();
				}
			}

			// Reads the layer named "detection_out". Each row holds an image id, a class id, a
			// score and then the x1, y1, x2, y2 corners, all as fractions of the image size.
			if (frame_type == 1)
			{
				net.SetInput(inputBlob, "");

				// Make forward pass, compute output.
				OpenCvSharp.Mat detectionOut = net.Forward("detection_out");

				// Uses dimensions 2 and 3 of the 4-D output as rows and columns, giving one row
				// per detection with its values across the columns.
				OpenCvSharp.Mat detections = OpenCvSharp.Mat.FromPixelData(detectionOut.Size(2), detectionOut.Size(3), OpenCvSharp.MatType.CV_32F, detectionOut.Ptr(0));

				for (int i = 0; i < detections.Rows; i++)
				{
					float score = detections.At<float>(i, 2);

					if (score > min_prob)
					{
						int classId = (int)detections.At<float>(i, 1);

						int x_1 = (int)(detections.At<float>(i, 3) * mat.Cols);
						int y_1 = (int)(detections.At<float>(i, 4) * mat.Rows);
						int x_2 = (int)(detections.At<float>(i, 5) * mat.Cols);
						int y_2 = (int)(detections.At<float>(i, 6) * mat.Rows);

						// Corners become width and height in pixels; for example, x1 0.1 and x2
						// 0.4 on a 640-pixel image give 64 and 256, so the width is 192.
						int width = x_2 - x_1;
						int height = y_2 - y_1;

						candidateIdxs.Add(classId);
						candidateProbs.Add(score);
						candidateBoxes.Add(new OpenCvSharp.Rect(x_1, y_1, width, height));
					}
				}
				detections.Dispose();
				detectionOut.Dispose();
			}
			inputBlob.Dispose();

			// With suppression on, only the candidates whose indices NMSBoxes keeps are copied, in
			// the order those indices come back.
			if (nms_th > 0.1 && nms_th < 1)
			{
				int[] indices;
				// NMSBoxes also filters by min_prob, and the returned indices point into the candidate
				// lists.
				OpenCvSharp.Dnn.CvDnn.NMSBoxes(candidateBoxes, candidateProbs, min_prob, nms_th, out indices);

				for (int i = 0; i < indices.Length; i++)
				{
					int index = indices[i];

					idxs.Add(candidateIdxs[index]);
					probs.Add(candidateProbs[index]);
					boxes.Add(candidateBoxes[index]);
				}
			}
			else
			{
				// With suppression off, every candidate above min_prob is copied unchanged, in
				// decode order.
				for (int i = 0; i < candidateIdxs.Count; i++)
				{
					idxs.Add(candidateIdxs[i]);
					probs.Add(candidateProbs[i]);
					boxes.Add(candidateBoxes[i]);
				}
			}

			// Read after all forward passes so that the profile covers this call's network work.
			infer_time = (float)(net.GetPerfProfile(out layersTimings) / freq);

			// Always returns 0; the detection count is boxes.Count.
			return 0;
		}

		/// <summary>
		/// Same date rule as the classifier: true through the given day, false from the next day.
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
        /// Same shift as the classifier: subtract the key as a 16-bit char, then add 95 to values
        /// that are not printable (except newline).
        /// </summary>
        private char CSVnnDetdeclassifyChar(char decChar, int key)
        {
            decChar -= (char)key;
            if ((decChar <= 31 && decChar != '\n') || decChar >= '~')
            {
                decChar = (char)(decChar - 32 + 127);
            }
            return decChar;
        }

        private void CSVnnDetdeclassifyFile(FileStream inFile, FileStream outFile, int key)
        {
            char input = ' ';
            char output = ' ';

            int length = (int)inFile.Length;

            while ((length--) > 0)
            {
                input = (char)inFile.ReadByte();
                output = CSVnnDetdeclassifyChar(input, key);
                outFile.WriteByte((byte)output);
            }
        }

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

		private Net net;
		private float alpha;
		private OpenCvSharp.Size input_size;
		private OpenCvSharp.Scalar mean_v;
		private float min_prob;
		private int frame_type;
	};
}
