using System;
using System.Collections.Generic;
using CSBowlRecerognize;
using OpenCvSharp;

namespace BowlDetect
{
    // Example: BowlDetect <image>: runs the bowl detector on one image and prints the bowls found.
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: BowlDetect <image>");
                return 1;
            }
            CSBowlRecer recer = new CSBowlRecer();
            List<BowlObj> objs = new List<BowlObj>();
            using (Mat mat = Cv2.ImRead(args[0]))
                recer.DetAllBowlObj(mat, ref objs);
            foreach (BowlObj obj in objs)
                Console.WriteLine("type {0} at {1} score {2}", obj.type, obj.position, obj.score);
            return 0;
        }
    }
}
