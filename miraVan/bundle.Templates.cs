/*
 * Builds three list-row cells in code, each a padded StackLayout of labels whose text binds to
 * properties of the row's BindingContext. Each call creates a new cell tree, so no views are
 * shared between rows. The first two methods differ only in the bound property name. The third
 * stacks a full-name label over an address label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace miraVan
{
    public partial class bundle : ContentPage
    {
        /// <summary>
        /// Returns a one-label cell bound to "_description2". The return type is object, so callers
        /// cast it to ViewCell.
        /// </summary>
        public object LoadDataTemplate()
        {
            {
                {
                    var viewCell = new ViewCell();
                    // Gives each cell its own NameScope so names registered inside one row cannot
                    // clash with other rows or with the page.
                    NameScope.SetNameScope(viewCell, new NameScope());
                    var stackLayout = new StackLayout();
                    // Thickness(10, 10) sets 10 on the left and right and 10 on the top and
                    // bottom.
                    stackLayout.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new Thickness(10, 10));
                    {
                        var descriptionLabel = new Label();
                        // With only Path set and no Source, the binding resolves against the
                        // cell's BindingContext, which the label inherits from the cell.
                        var descriptionBinding = new Binding();

                        descriptionBinding.Path = "_description2";
                        descriptionLabel.SetBinding(Label.TextProperty, descriptionBinding);

                        descriptionLabel.SetValue(Label.TextColorProperty, Color.DimGray);
                        // FontSizeConverter parses the invariant string "18" into the font size
                        // 18.
                        descriptionLabel.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("18"));
                        // TailTruncation keeps one line and ends it with an ellipsis when the text
                        // is wider than the row.
                        descriptionLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                        stackLayout.Children.Add(descriptionLabel);
                    }

                    viewCell.View = stackLayout;
                    return viewCell;
                }

            }
        }

        /// <summary>
        /// Same layout as LoadDataTemplate, but bound to "_description".
        /// </summary>
        public object LoadDataTemplate2()
        {
            {
                {
                    var viewCell = new ViewCell();
                    NameScope.SetNameScope(viewCell, new NameScope());

                    var stackLayout = new StackLayout();
                    stackLayout.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new Thickness(10, 10));
                    {
                        var descriptionLabel = new Label();
                        var descriptionBinding = new Binding();

                        descriptionBinding.Path = "_description";
                        descriptionLabel.SetBinding(Label.TextProperty, descriptionBinding);

                        descriptionLabel.SetValue(Label.TextColorProperty, Color.DimGray);
                        descriptionLabel.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("18"));
                        descriptionLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                        stackLayout.Children.Add(descriptionLabel);
                    }

                    viewCell.View = stackLayout;
                    return viewCell;
                }

            }
        }

        /// <summary>
        /// Returns a two-label cell bound to "FullName" and "Address".
        /// </summary>
        public object LoadDataTemplate3()
        {
            {
                {
                    var viewCell = new ViewCell();
                    NameScope.SetNameScope(viewCell, new NameScope());
                    var stackLayout = new StackLayout();
                    // Thickness(10, 6) gives 10 on the sides and 6 on the top and bottom. The 2.0
                    // spacing sits between the two labels.
                    stackLayout.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new Thickness(10, 6));
                    stackLayout.SetValue(StackLayout.SpacingProperty, 2.0);
                    { 
                        var fullNameLabel = new Label();
                        var fullNameBinding = new Binding();

                        fullNameBinding.Path = "FullName";
                        fullNameLabel.SetBinding(Label.TextProperty, fullNameBinding);

                        fullNameLabel.SetValue(Label.TextColorProperty, Color.Gray);
                        fullNameLabel.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("16"));
                        fullNameLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
                        stackLayout.Children.Add(fullNameLabel);
                    }

                    {
                        var addressLabel = new Label();
                        var addressBinding = new Binding();

                        addressBinding.Path = "Address";
                        addressLabel.SetBinding(Label.TextProperty, addressBinding);

                        addressLabel.SetValue(Label.TextColorProperty, Color.Gray);
                        // The converter turns "2" into the font size 2.
                        addressLabel.SetValue(Label.FontSizeProperty, new FontSizeConverter().ConvertFromInvariantString("2"));
                        addressLabel.SetValue(Label.FontAttributesProperty, new FontAttributesConverter().ConvertFromInvariantString("Italic"));
                        // VisibilityConverter turns "false" into false. The address label stays in
                        // the tree but is not shown and takes no space, so only the full name
                        // appears unless IsVisible is changed later.
                        addressLabel.SetValue(VisualElement.IsVisibleProperty, new VisualElement.VisibilityConverter().ConvertFromInvariantString("false"));
                        stackLayout.Children.Add(addressLabel);
                    }

                    // The view is attached only after its children are added, so the cell receives
                    // the finished layout.
                    viewCell.View = stackLayout;
                    return viewCell;
                }

            }
        }
    }
}
