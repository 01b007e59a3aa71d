/*
 * Prints the receipt held in the static data property to the default printer, using System.Drawing
 * printing. PrintBill takes one snapshot of data and turns it into rows with Lines: a one-string
 * row spans the width, and a four-string row is split into columns. The PrintPage handler draws
 * the rows top to bottom and keeps the index of the next row across pages. One lock serialises
 * concurrent calls, and any exception is logged instead of reaching the caller.
 */
using POS.Model.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;

namespace POS.ViewModel.Mapping
{
    /// <summary>
    /// 小票打印：把 data 排成小票，送到默认打印机
    /// </summary>
    public class Print
    {
        /// <summary>
        /// 待打印的小票
        /// </summary>
        public static PrintModel data { get; set; }

        private static readonly object printLock = new object();

        /// <summary>
        /// 打印 data。没有打印机或打印失败时只记日志，不影响收银流程。
        /// </summary>
        public static void PrintBill()
        {
            // Read once, so a change to data during printing does not affect this receipt. A null
            // snapshot means there is nothing to print.
            PrintModel model = data;
            if (model == null)
            {
                return;
            }
            lock (printLock)
            {
                try
                {
                    List<string[]> lines = Lines(model);
                    // The PrintPage lambda captures this variable, so its value survives between
                    // page calls and each new page resumes at the first row not yet drawn.
                    int next = 0;
                    using (PrintDocument document = new PrintDocument())
                    using (Font font = new Font("宋体", 9))
                    {
                        document.DocumentName = model.COR_ID ?? "小票";
                        // Replaces PrintDocument's default controller, which shows a
                        // printing-status dialog, so the job prints silently.
                        document.PrintController = new StandardPrintController();
                        document.PrintPage += (sender, e) =>
                        {
                            float left = e.MarginBounds.Left;
                            float width = e.MarginBounds.Width;
                            float y = e.MarginBounds.Top;
                            float height = font.GetHeight(e.Graphics);
                            while (next < lines.Count)
                            {
                                // A row that would cross the bottom margin moves to the next page,
                                // but only if this page already has a row. A first row taller than
                                // the page is drawn anyway, so it cannot be deferred forever.
                                if (y + height > e.MarginBounds.Bottom && y > e.MarginBounds.Top)
                                {
                                    // Ends this page; PrintDocument raises PrintPage again for the
                                    // next page, continuing from next.
                                    e.HasMorePages = true;
                                    return;
                                }
                                string[] line = lines[next++];
                                // 一列的行占满整行；商品行分四列：品名占四成，其余各占两成
                                if (line.Length == 1)
                                {
                                    e.Graphics.DrawString(line[0], font, Brushes.Black, new RectangleF(left, y, width, height));
                                }
                                else
                                {
                                    // For a printable width of 280, the columns are 0–112 for the
                                    // name, 112–168 for the quantity, 168–224 for the price and
                                    // 224–280 for the amount.
                                    float[] starts = { 0f, 0.4f, 0.6f, 0.8f };
                                    for (int i = 0; i < line.Length; i++)
                                    {
                                        // The last column ends at 1, the full width.
                                        float end = i + 1 < starts.Length ? starts[i + 1] : 1f;
                                        // Each cell is exactly one row high, so text longer than
                                        // its cell wraps inside the rectangle and the part below
                                        // is clipped instead of overlapping the next row.
                                        e.Graphics.DrawString(line[i], font, Brushes.Black, new RectangleF(left + width * starts[i], y, width * (end - starts[i]), height));
                                    }
                                }
                                y += height;
                            }
                            e.HasMorePages = false;
                        };
                        document.Print();
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteErrorLog("打印小票失败：" + ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// 小票的各行，商品行为四列
        /// </summary>
        private static List<string[]> Lines(PrintModel model)
        {
            const string rule = "--------------------------------";
            List<string[]> lines = new List<string[]>
            {
                new[] { model.STORE_NAME },
                new[] { "单号：" + model.COR_ID },
                new[] { "机号：" + model.MACHINE_NO },
                new[] { "收银员：" + model.U_NAME },
                new[] { "时间：" + model.dateTime },
                new[] { rule },
                new[] { "品名", "数量", "单价", "金额" }
            };
            // Each item becomes a four-column row aligned under the header row above.
            foreach (PrintData item in model.list)
            {
                lines.Add(new[] { item.name, item.number, item.price, item.money });
            }
            lines.Add(new[] { rule });
            // A null field still prints its label, because concatenating a string with null gives
            // just the label.
            lines.Add(new[] { "数量：" + model.amount });
            lines.Add(new[] { "合计：" + model.totalPrice });
            lines.Add(new[] { "折扣：" + model.discount });
            lines.Add(new[] { "支付方式：" + model.payType });
            lines.Add(new[] { "实收：" + model.netReceipts });
            lines.Add(new[] { "找零：" + model.giveChange });
            lines.Add(new[] { "余额：" + model.balance });
            lines.Add(new[] { "备注：" + model.remarks });
            lines.Add(new[] { "地址：" + model.address });
            return lines;
        }
    }
}
