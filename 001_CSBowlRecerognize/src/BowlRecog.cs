/*
 * Wraps a CSVnn detector to find bowls in an image and report each hit as a BowlObj holding class
 * index, box and score. The constructor first runs a date-based expiry check and ends the process
 * if it fails, then loads the model with fixed settings. DetAllBowlObj runs detection, optionally
 * prints timing or draws boxes, and appends the results to the caller's list.
 */
using OpenCvSharp;
using System;
using System.Collections.Generic;

using CSVnn;

namespace CSBowlRecerognize
{
    public struct BowlObj
    {
        public int type;
        public OpenCvSharp.Rect position;
        public float score;

        public BowlObj(int t, OpenCvSharp.Rect re, float f)
        {
            this.type = t;
            this.position = re;
            this.score = f;
        }
    }
    public class CSBowlRecer
    {
        private CSVnnDetor detor;

        public CSBowlRecer()
        {
            if (!this.checkLicense(2020, 06, 01))
            {
                Console.WriteLine("********************** license failed, please contact with Developer to get Msg @WX:developer-contact **********************");
                Console.ReadKey();
                Environment.Exit(-100);
            }
            string netfile = "model/bowl_v0.net";
            string datfile = "model/bowl_v0.dat";
            int modeltype = 0;
            // Scale 1/255 maps 0–255 pixel values into 0..1, and a zero mean means nothing is
            // subtracted before the 416x416 input.
            float scale = 1.0f / 255.0f;
            Size dsize = new Size(416, 416);
            Scalar mean = new Scalar(0, 0, 0);
            float thresh = 0.20f;
            this.detor = new CSVnnDetor(netfile, datfile, modeltype, scale, dsize, mean, thresh);
        }

        /// <summary>
        /// choose 77777 only prints inference time; 88888 prints it and also draws. The list is
        /// appended to, never cleared, so results pile up across calls unless the caller clears it.
        /// Always returns 0.
        /// </summary>
        public int DetAllBowlObj(Mat mat, ref List<BowlObj> objs, int choose = 0)
        {
            this.detor.detect(mat, 0.5f);

            if (77777 == choose || 88888 == choose)
                Console.WriteLine("inference time: {0} ms", this.detor.infer_time);
            if (88888 == choose)
            {
                // This draws onto the caller's own mat. Line and font sizes scale with width, e.g.
                // 1920 columns gives thickness 6 and font scale 2.4.
                for (int i = 0; i < this.detor.idxs.Count; i++)
                {
                    Cv2.Rectangle(mat, this.detor.boxes[i], new Scalar(0, 0, 255), mat.Cols / 300, LineTypes.Link8);
                    Cv2.PutText(mat, this.detor.idxs[i].ToString(), this.detor.boxes[i].TopLeft, HersheyFonts.HersheyComplex, mat.Cols / 800.0, new Scalar(255, 0, 0), mat.Cols / 300, LineTypes.Link8);
                }
            }

            // BowlObj is a struct, so each Add stores its own copy and reusing this one variable
            // is fine.
            BowlObj bowl = new BowlObj(-1, new OpenCvSharp.Rect(-1, -1, -1, -1), -1);
            // Relies on boxes and probs having at least as many entries as idxs, matched by
            // position.
            for (int i = 0; i < this.detor.idxs.Count; ++i)
            {
                bowl.type = this.detor.idxs[i];
                bowl.position = this.detor.boxes[i];
                bowl.score = this.detor.probs[i];
                objs.Add(bowl);
            }

            return 0;
        }

        bool checkLicense(int year, int month, int day)
        {
            DateTime now;

            now = DateTime.Now;// get currentdatetime
            // Fails only once today is strictly past the given day; the day itself still passes.
            // With month 6, any day in month 7 fails through the month test.
            if (now.Year > year || (now.Year == year && now.Month > month) || (now.Year == year && now.Month == month && now.Day > day))
                return false;

            return true;
        }
    }
}
