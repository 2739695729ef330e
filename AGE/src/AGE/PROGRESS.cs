/*
 * Provides a small fixed progress window whose bar and label are public fields for the caller to
 * update, plus a static helper that orders points into a nearest-neighbour path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NetTopologySuite.Geometries;
using Point = System.Drawing.Point;

namespace AGE
{
    /// <summary>
    /// JANELA DE ANDAMENTO (andamento, txtAndamento) DAS IMPORTAÇÕES, E A ORDENAÇÃO DE PONTOS POR VIZINHO MAIS PRÓXIMO.
    /// </summary>
    public class PROGRESS : Form
    {
        public ProgressBar andamento;
        public Label txtAndamento;

        public PROGRESS()
        {
            InitializeComponent();
        }

        /// <summary>
        /// COMEÇA PELO PRIMEIRO PONTO E SEGUE SEMPRE PARA O MAIS PRÓXIMO AINDA NÃO USADO
        /// </summary>
        public static List<Coordinate> SortByDistance(List<Coordinate> PONTOS)
        {
            // Works on a copy of the list, so the caller's list keeps its order and length.
            List<Coordinate> RESTANTES = new List<Coordinate>(PONTOS);
            List<Coordinate> ORDENADOS = new List<Coordinate>();
            if (RESTANTES.Count == 0) return ORDENADOS;
            Coordinate ATUAL = RESTANTES[0];
            RESTANTES.RemoveAt(0);
            ORDENADOS.Add(ATUAL);
            while (RESTANTES.Count > 0)
            {
                // Each step scans every remaining point, with strict comparison keeping the
                // earliest index on ties; a duplicate, at distance 0, comes right after its twin.
                // Example: (0,0), (10,0), (1,0) orders as (0,0), (1,0), (10,0).
                int MELHOR = 0;
                for (int i = 1; i < RESTANTES.Count; i++)
                    if (ATUAL.Distance(RESTANTES[i]) < ATUAL.Distance(RESTANTES[MELHOR])) MELHOR = i;
                ATUAL = RESTANTES[MELHOR];
                RESTANTES.RemoveAt(MELHOR);
                ORDENADOS.Add(ATUAL);
            }
            return ORDENADOS;
        }

        private void InitializeComponent()
        {
            andamento = new ProgressBar();
            txtAndamento = new Label();
            SuspendLayout();

            txtAndamento.Location = new Point(12, 10);
            txtAndamento.Size = new Size(360, 20);
            txtAndamento.Name = "txtAndamento";

            andamento.Location = new Point(12, 36);
            andamento.Size = new Size(360, 22);
            andamento.Name = "andamento";

            ClientSize = new Size(384, 70);
            ControlBox = false;
            Controls.Add(txtAndamento);
            Controls.Add(andamento);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "PROGRESS";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
