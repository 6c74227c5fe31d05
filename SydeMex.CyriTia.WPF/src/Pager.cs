/*
 * Builds a row of page links for TotalItems items split into pages of ItemsInPage, and raises
 * PageTo with the item range of the page picked. OnApplyTemplate finds the StackPanel and
 * InitPager fills it; while CurrentPage is still 0 it first moves to page 1. Every link click goes
 * through OnPageTo, which sets CurrentPage, raises PageTo and rebuilds the links, the last two
 * only when PageTo has a subscriber.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using SydeMex.CyriTia.WPF.Common;
using System.Windows.Input;

namespace SydeMex.CyriTia.WPF
{
	public class Pager : Control
	{
		public event EventHandler<PageEventArgs> PageTo;

		static Pager()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(Pager), new FrameworkPropertyMetadata(typeof(Pager)));
		}
		int fTotalItems;
		public int TotalItems
		{
			get { return fTotalItems; }
			set { fTotalItems = value; }
		}
		int fCurrentPage;
		public int CurrentPage
		{
			get { return fCurrentPage; }
			set { fCurrentPage = value; }
		}
		int fItemsInPage;
		public int ItemsInPage
		{
			get { return fItemsInPage; }
			set { fItemsInPage = value; }
		}

		internal void OnPageTo(int newPage)
		{
			CurrentPage = newPage;
			if (PageTo != null)
			{
				// Pages are 1-based and from is a zero-based item index: with ItemsInPage 10 and
				// TotalItems 25, page 3 gives from 20 and to Math.Min(30, 25) = 25, so ShowCount
				// is 5.
				int from = ItemsInPage * (newPage - 1), to = Math.Min(from + ItemsInPage, TotalItems);
				PageTo(this, new PageEventArgs(newPage, from, to - from));
				InitPager();
			}
		}

		private StackPanel sp;
		private static Thickness defaultThickness = new Thickness(0, 0, 3, 0);

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			sp = (StackPanel)GetTemplateChild("sp");

			InitPager();
		}

		private void InitPager()
		{
			if (sp == null)
				return;

			if (CurrentPage == 0)
			{
				// OnPageTo calls back into InitPager, which then draws the panel for page 1.
				OnPageTo(1);
				return;
			}

			sp.Children.Clear();

			sp.Children.Add(new TextBlock()
			{
				Text = RadarUtils.GetResStr("rsPages"),
				Margin = defaultThickness
			});

			// Rounds up with a floor of one page: 25 items at 10 per page gives (25 + 9) / 10 = 3,
			// and 0 items still gives 1. ItemsInPage must not be zero.
			int pagesCount = Math.Max(1, (TotalItems + ItemsInPage - 1) / ItemsInPage);

			// Below 7 pages every number is listed; otherwise only <<, the current page with its
			// neighbours, and >> appear, so page 5 of 9 shows << 4 5 6 >>.
			if (pagesCount < 7)
			{
				for (int i = 1; i <= pagesCount; i++)
				{
					TextBlock tb = new TextBlock()
					{
						Text = i.ToString(),
						Tag = i,
						Margin = defaultThickness
					};
					if (i == CurrentPage)
						tb.FontWeight = FontWeights.Bold;
					else
					{
						tb.Cursor = System.Windows.Input.Cursors.Hand;
						tb.MouseLeftButtonUp += new MouseButtonEventHandler(tb_MouseLeftButtonUp);
					}
					sp.Children.Add(tb);
				}
			}
			else
			{
				TextBlock tb = new TextBlock()
				{
					Text = "<<",
					Tag = 1,
					Margin = defaultThickness
				};

				// The << link is added to the panel only when it leads away from page 1; on page 1
				// it is not shown.
				if (CurrentPage == 1)
					tb.IsEnabled = false;
				else
				{
					tb.Cursor = System.Windows.Input.Cursors.Hand;
					tb.MouseLeftButtonUp += new MouseButtonEventHandler(tb_MouseLeftButtonUp);
					sp.Children.Add(tb);
				};

				for (int i = Math.Max(1, CurrentPage - 1); i <= Math.Min(pagesCount, CurrentPage + 1); i++)
				{
					tb = new TextBlock()
					{
						Text = i.ToString(),
						Tag = i,
						Margin = defaultThickness
					};

					if (i == CurrentPage)
						tb.FontWeight = FontWeights.Bold;
					else
					{
						tb.Cursor = System.Windows.Input.Cursors.Hand;
						tb.MouseLeftButtonUp += new MouseButtonEventHandler(tb_MouseLeftButtonUp);
					}

					sp.Children.Add(tb);

				}

				tb = new TextBlock()
				{
					Text = ">>",
					Tag = pagesCount,
					Margin = defaultThickness
				};

				// Likewise >> is added only when the current page is not the last one.
				if (CurrentPage == pagesCount)
					tb.IsEnabled = false;
				else
				{
					tb.Cursor = System.Windows.Input.Cursors.Hand;
					tb.MouseLeftButtonUp += new MouseButtonEventHandler(tb_MouseLeftButtonUp);
					sp.Children.Add(tb);
				}

			}

		}

		void tb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			OnPageTo(((FrameworkElement)sender).ConvertTag<int>());
		}

	}


}
