/*
 * Builds in code the list cell used for every chat message. Each cell is a two-row grid. Row 0
 * holds the bubble for the user's own messages, and row 1 holds either another sender's bubble or
 * a coach card. Which parts appear depends only on boolean bindings on the message item, so one
 * cell shape serves every kind of message. Taps on file names, links, the order button and the
 * email address go to commands on the page's BindingContext, with the message item as the
 * parameter. Tapping the cell as a whole raises ViewCell_Tapped.
 */
using welrerio.Resources;
using welrerio.Theme;
using welrerio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace welrerio.Views
{
    public partial class MainChatPage : ContentPage
    {
        /// <summary>
        /// Returns only a factory: the lambda runs again for each cell the list needs, so every
        /// cell gets its own fresh views, bindings and name scope.
        /// </summary>
        DataTemplate LoadDataTemplate()
        {
            // Root Layout
            // Only the template is returned here; no views exist until the list asks the template
            // for a cell.
            return new DataTemplate(() =>
            {
                var gridRootCell = new ViewCell();
                // A new NameScope is created per cell and attached to it, so the "FileLink" name
                // registered further down is unique within each cell rather than colliding across
                // all cells built from this template.
                Xamarin.Forms.Internals.INameScope nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(gridRootCell, nameScope);

                // Both rows use Auto height. selfUserGrid binds IsVisible to IsOwnerMessage and
                // otherUserGrid to its inverse, so for any item exactly one of the two rows
                // carries visible content.
                var gridRoot = new Grid
                {
                    Padding = 0,
                    BackgroundColor = Color.White,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                // self user grid
                var selfUserGrid = new Grid
                {
                    Padding = 0,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 40 },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };
                selfUserGrid.SetBinding(IsVisibleProperty, "IsOwnerMessage");

                var selfUserFrame = new Frame
                {
                    CornerRadius = 10,
                    HorizontalOptions = LayoutOptions.End,
                    HasShadow = false,
                    Margin = 0,
                    BackgroundColor = Color.FromRgb(13, 57, 191),
                    Padding = 5
                };
                // Column 1 is the star column; without this the frame would sit in the 40-unit
                // indent column.
                Grid.SetColumn(selfUserFrame, 1);

                var selfUserContent = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = 10,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };

                // The converter is looked up by key in the application resources. A missing key
                // makes the indexer throw, and a resource that isn't an IValueConverter makes the
                // cast throw, both when the first cell is built.
                var selfUserInvertedBoolConverter = (IValueConverter)Application.Current.Resources["InvertedBoolConverter"];
                var selfUserMessage = new Label { TextColor = Color.White, LineBreakMode = LineBreakMode.WordWrap };
                // With the inverted converter, the plain text shows only when IsFile is false. The
                // file-name label below binds IsFile directly, so in the user's own bubble exactly
                // one of the two is visible.
                selfUserMessage.SetBinding(IsVisibleProperty, "IsFile", converter: selfUserInvertedBoolConverter);
                selfUserMessage.SetBinding(Label.TextProperty, "Message");
                selfUserContent.Children.Add(selfUserMessage);

                var selfUserFileName = new Label
                {
                    TextDecorations = TextDecorations.Underline
                };
                selfUserFileName.SetBinding(IsVisibleProperty, "IsFile");
                selfUserFileName.SetBinding(Label.TextProperty, "FileName");
                selfUserFileName.SetValue(Label.TextColorProperty, Color.White);
                selfUserFileName.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
                var selfFileTapGestureRecognizer = new TapGestureRecognizer();
                // The gesture inherits the message item as its binding context. Giving the binding
                // the page as source, with the path BindingContext.OpenFileCommand, reaches the
                // command on the page's view model instead.
                selfFileTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenFileCommand", source: this));
                // Path "." passes the whole message item, not one property, as the command
                // parameter.
                selfFileTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, path: ".");
                selfUserFileName.GestureRecognizers.Add(selfFileTapGestureRecognizer);
                selfUserContent.Children.Add(selfUserFileName);

                var selfUserStatusStack = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.End,
                    Orientation = StackOrientation.Horizontal
                };

                var selfUserSentIcon = new Label
                {
                    TextColor = Color.Gray,
                    FontSize = 10,
                    Padding = 0,
                    Margin = 0,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                // Single tick when IsRead is false, double tick when it is true. The two labels
                // share the same flag, one inverted, so exactly one icon shows.
                selfUserSentIcon.SetBinding(IsVisibleProperty, "IsRead", converter: selfUserInvertedBoolConverter);
                // The source is the fixed glyph and path "." yields that source itself, so the
                // text never depends on the message item.
                selfUserSentIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.SingleTick));
                // A dynamic resource reference, so the style is applied again if the
                // "IconLabelSolid" resource is later replaced.
                selfUserSentIcon.SetDynamicResource(StyleProperty, "IconLabelSolid");
                selfUserStatusStack.Children.Add(selfUserSentIcon);

                var selfUserReadIcon = new Label
                {
                    FontSize = 10,
                    TextColor = Color.LightBlue,
                    Padding = 0,
                    Margin = 0,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                selfUserReadIcon.SetBinding(IsVisibleProperty, "IsRead");
                selfUserReadIcon.SetBinding(Label.TextProperty, new Binding(".", source: FontIcons.DoubleTick));
                selfUserReadIcon.SetDynamicResource(StyleProperty, "IconLabelSolid");
                selfUserStatusStack.Children.Add(selfUserReadIcon);

                var selfUserTimestamp = new Label
                {
                    TextColor = Color.FromRgb(144, 144, 144),
                    FontSize = 10
                };
                selfUserTimestamp.SetBinding(Label.TextProperty, "TimeStamp");
                selfUserStatusStack.Children.Add(selfUserTimestamp);
                selfUserContent.Children.Add(selfUserStatusStack);

                selfUserFrame.Content = selfUserContent;
                selfUserGrid.Children.Add(selfUserFrame);

                // other user grid
                var otherUserGrid = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = 40 }
                    },
                    Margin = new Thickness(0, 0, 0, 10)
                };
                // This layout mirrors selfUserGrid: the 40-unit column is on the right and stays
                // empty, so other senders' bubbles lean left. The bottom margin of 10 spaces
                // consecutive messages.
                Grid.SetRow(otherUserGrid, 1);

                var invertedConverter = (IValueConverter)Application.Current.Resources["InvertedBoolConverter"];
                otherUserGrid.SetBinding(IsVisibleProperty, converter: invertedConverter, path: "IsOwnerMessage");

                // other user grid content frame
                var otherUserFrame = new Frame
                {
                    CornerRadius = 10,
                    HasShadow = false,
                    Margin = 0,
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.FromRgb(243, 243, 243),
                    Padding = 5
                };
                var otherUserFrameConverter = (IValueConverter)Application.Current.Resources["InvertedBoolConverter"];
                // The normal bubble is hidden for coach items. coachFrame binds the same flag
                // without inversion, so for an item from another sender exactly one of the two
                // frames is visible.
                otherUserFrame.SetBinding(IsVisibleProperty, converter: otherUserFrameConverter, path: "IsApotheekCoach");

                // other user grid content
                var otherUserContent = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = 10,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };

                var otherUserName = new Label { TextColor = Color.FromRgb(144, 144, 144), FontSize = 10 };
                otherUserName.SetBinding(Label.TextProperty, "UserName");
                otherUserContent.Children.Add(otherUserName);

                var otherUserMessage = new Label
                {
                    TextColor = Color.Black,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                // Unlike the user's own bubble, text, file name and link here each follow their
                // own flag (IsMessage, IsFile, IsLink). Each label's visibility follows only its
                // own flag.
                otherUserMessage.SetBinding(IsVisibleProperty, "IsMessage");
                otherUserMessage.SetBinding(Label.TextProperty, "Message");
                otherUserContent.Children.Add(otherUserMessage);

                var otherUserFileName = new Label
                {
                    TextDecorations = TextDecorations.Underline
                };
                otherUserFileName.SetBinding(IsVisibleProperty, "IsFile");
                otherUserFileName.SetBinding(Label.TextProperty, "FileName");
                otherUserFileName.SetValue(Label.TextColorProperty, Color.Black);
                otherUserFileName.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
                var otherUserFileNameTapGestureRecognizer = new TapGestureRecognizer();
                otherUserFileNameTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenFileCommand", source: this));
                otherUserFileNameTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, path: ".");
                otherUserFileName.GestureRecognizers.Add(otherUserFileNameTapGestureRecognizer);
                otherUserContent.Children.Add(otherUserFileName);

                // Shows the item's Message text. A tap sends the whole item to OpenLinkCommand on
                // the page's view model.
                var otherUserLink = new Label();
                otherUserLink.SetBinding(IsVisibleProperty, "IsLink");
                otherUserLink.SetBinding(Label.TextProperty, "Message");
                otherUserLink.SetValue(Label.TextColorProperty, Color.Black);
                otherUserLink.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
                var otherUserLinkTapGestureRecognizer = new TapGestureRecognizer();
                otherUserLinkTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenLinkCommand", source: this));
                otherUserLinkTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, path: ".");
                otherUserLink.GestureRecognizers.Add(otherUserLinkTapGestureRecognizer);
                otherUserContent.Children.Add(otherUserLink);

                // This label is never made visible. It holds the item's FileLink text in the
                // cell's tree under the name "FileLink", which is registered in this cell's scope
                // and also used as its StyleId.
                var linkLabel = new Label();
                nameScope.RegisterName("FileLink", linkLabel);
                linkLabel.StyleId = "FileLink";
                linkLabel.SetValue(VisualElement.IsVisibleProperty, false);
                linkLabel.SetBinding(Label.TextProperty, "FileLink");
                otherUserContent.Children.Add(linkLabel);

                var otherUserTimestamp = new Label { TextColor = Color.FromRgb(144, 144, 144), FontSize = 10 };
                otherUserTimestamp.SetBinding(Label.TextProperty, "TimeStamp");
                otherUserContent.Children.Add(otherUserTimestamp);

                otherUserFrame.Content = otherUserContent;
                otherUserGrid.Children.Add(otherUserFrame);

                // coach message frame
                var coachFrame = new Frame
                {
                    CornerRadius = 10,
                    HasShadow = false,
                    Margin = new Thickness(0, 0, 0, 10),
                    HorizontalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.FromRgb(243, 243, 243),
                    Padding = 5
                };
                coachFrame.SetBinding(IsVisibleProperty, "IsApotheekCoach");

                var coachContent = new StackLayout();

                // coach header
                var coachHeader = new Label { TextColor = Color.Black, FontAttributes = FontAttributes.Bold };
                coachHeader.SetBinding(Label.TextProperty, "Header");
                coachContent.Children.Add(coachHeader);

                // coach message
                var coachMessage = new Label { TextColor = Color.Black, Margin = new Thickness(0, 10, 0, 0) };
                coachMessage.SetBinding(Label.TextProperty, "Message");
                coachContent.Children.Add(coachMessage);

                // Colour and font come from application resources. A missing "ThemeColor" key or a
                // non-Color value throws. The "as" cast leaves FontFamily null when "Lato" isn't a
                // string.
                var orderStatusButton = new Button
                {
                    BackgroundColor = (Color)Application.Current.Resources["ThemeColor"],
                    FontFamily = Application.Current.Resources["Lato"] as string,
                    HeightRequest = 50,
                    FontSize = 16,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 5,
                    TextTransform = TextTransform.None
                };
                // Like the file taps, the command is taken from the page's view model, and the
                // whole message item is the parameter.
                orderStatusButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.OpenUrlCommand", source: this));
                orderStatusButton.SetBinding(Button.CommandParameterProperty, path: ".");
                // The button text comes from a fixed localized string through a "." binding, so it
                // is the same on every coach card.
                orderStatusButton.SetBinding(Button.TextProperty, new Binding(".", source: AppLanguage.statusOrder));
                coachContent.Children.Add(orderStatusButton);

                var coachFinish = new Label { TextColor = Color.Black, Margin = new Thickness(0, 10, 0, 5), FontAttributes = FontAttributes.Bold };
                coachFinish.SetBinding(Label.TextProperty, "Finish");
                coachContent.Children.Add(coachFinish);

                var coachName = new Label { TextColor = Color.Black };
                coachName.SetBinding(Label.TextProperty, "Name");
                coachContent.Children.Add(coachName);

                var coachEmail = new Label
                {
                    TextColor = Color.Black,
                    TextDecorations = TextDecorations.Underline
                };
                coachEmail.SetBinding(Label.TextProperty, "Email");
                var emailTapGestureRecognizer = new TapGestureRecognizer();
                // Tapping the underlined address runs EmailTapped on the page's view model with
                // the message item as parameter.
                emailTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EmailTapped", source: this));
                emailTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, path: ".");
                coachEmail.GestureRecognizers.Add(emailTapGestureRecognizer);
                coachContent.Children.Add(coachEmail);

                var coachTimestamp = new Label { TextColor = Color.FromRgb(144, 144, 144), FontSize = 10 };
                coachTimestamp.SetBinding(Label.TextProperty, "TimeStamp");
                coachContent.Children.Add(coachTimestamp);

                coachFrame.Content = coachContent;
                // No row or column is set, so the coach card lands in column 0 of otherUserGrid,
                // the same cell as otherUserFrame. The two overlap, and their opposite
                // IsApotheekCoach bindings keep only one of them visible.
                otherUserGrid.Children.Add(coachFrame);

                // The handler is attached once per created cell, so every cell the factory returns
                // raises ViewCell_Tapped.
                gridRootCell.Tapped += ViewCell_Tapped;

                // No row is set for selfUserGrid, so it defaults to row 0. otherUserGrid was
                // placed in row 1 above.
                gridRoot.Children.Add(selfUserGrid);
                gridRoot.Children.Add(otherUserGrid);
                gridRootCell.View = gridRoot;
                return gridRootCell;
            });
        }
    }
}
