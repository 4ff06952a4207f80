/*
 * Builds, in code, the whole render tree of one settings page: a title, then a content container
 * with an account picker row, a settings fieldset, a connection fieldset, a schedules fieldset and
 * a save and cancel row. Each input reads its value from a field or property of the inherited base
 * class and writes user edits straight back through a ValueChanged callback, so that base-class
 * state is the one store the markup and the handlers share. Clicks, changes and hovers go to
 * handler methods on the base class, each created with this page as receiver.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;

namespace WaveAlarmTransmitter.Pages
{
    /// <summary>
    /// Maps the path /webhook-settings to this component and renders it inside Shared.MainLayout.
    /// The class contributes only markup. Every field, property and handler it references lives in
    /// WebhookSettingsComponent, so renaming or retyping one there breaks this file at compile
    /// time.
    /// </summary>
    [Layout(typeof(Shared.MainLayout))]
    [Route("/webhook-settings")]
    public class WebhookSettings : WebhookSettingsComponent
    {
        /// <summary>
        /// The renderer calls this on each render, and it reads field values at that moment, so a
        /// state change shows up only after a re-render. Each integer passed to the builder is a
        /// sequence number the diff uses to match frames between renders. Each number belongs to
        /// one call site, stays fixed, and rises through the method. A new element needs a number
        /// that keeps that order. Reusing a number makes the diff pair the wrong frames.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // PageTitle sets the browser tab title. The text only reaches the document head where
            // the app renders a HeadOutlet.
            builder.OpenComponent<PageTitle>(0);
            // The title text is a child RenderFragment, so the PageTitle component writes it with
            // its own builder. Its sequence number 2 still sits between the surrounding 1 and 3 to
            // keep the ordering.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Webhook Settings")));
            builder.CloseComponent();
            // Whitespace added as markup becomes a real text node. Between inline or inline-block
            // elements it shows as a small gap, so removing these nodes can shift spacing
            // slightly.
            builder.AddMarkupContent(3, "\r\n");
            // RadzenContent wraps the whole page body. Everything after the title is passed to it
            // as one ChildContent fragment.
            builder.OpenComponent<RadzenContent>(4);
            builder.AddComponentParameter(5, "Container", "main");
            // This lambda does not run here. It runs when RadzenContent renders its child content,
            // and because it captures this, every field it reads is read during that later pass.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<RadzenHeading>(7);
                content.AddComponentParameter(8, "Size", "H1");
                content.AddComponentParameter(9, "Text", "Webhook Settings");
                content.CloseComponent();
                content.AddMarkupContent(10, "\n    ");
                // Opens the outer row and its col-md-12 column. Both stay open across the divider
                // row, the account row and the settings fieldset, and close only after that
                // fieldset. A block inserted before those closing calls therefore lands inside
                // this column.
                content.OpenElement(11, "div");
                content.AddAttribute(12, "class", "row");
                content.OpenElement(13, "div");
                content.AddAttribute(14, "class", "col-md-12");

                // A row with bottom padding that holds only the divider line under the heading.
                content.OpenElement(15, "div");
                content.AddAttribute(16, "style", "padding-bottom: 11px");
                content.AddAttribute(17, "class", "row");
                content.OpenElement(18, "div");
                content.AddAttribute(19, "class", "col-md-12");
                // The splitter gets a 1px height and a solid border and holds no panes, so it
                // draws a plain horizontal line.
                content.OpenComponent<RadzenSplitter>(20);
                content.AddComponentParameter(21, "Style", "border: 1px solid #88989b; height: 1px");
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(22, "\n        ");

                content.OpenElement(23, "div");
                content.AddAttribute(24, "class", "row");
                content.OpenElement(25, "div");
                // At medium width col-md-12 puts the label on its own line above the dropdown.
                // From extra-large width col-xl-2 places it beside the dropdown.
                content.AddAttribute(26, "class", "col-md-12 col-xl-2");
                content.AddAttribute(27, "style", "margin-top: 5px; text-align: left");
                content.OpenComponent<RadzenLabel>(28);
                content.AddComponentParameter(29, "Style", "margin-left: 20px; margin-top: 10px; width: 131.65625px");
                content.AddComponentParameter(30, "Text", "Select Account:");
                content.CloseComponent();
                content.CloseElement();
                content.AddMarkupContent(31, "\n          ");
                content.OpenElement(32, "div");
                content.AddAttribute(33, "class", "col-xl-10 col-lg-10 col-md-10");
                content.AddAttribute(34, "style", "padding-top: 5px; text-align: left; vertical-align: baseline");
                // Lists alarmTransmissionList as plain strings. With no TextProperty or
                // ValueProperty, the displayed text and the stored value are the same string, so
                // dropdownAccount holds the chosen entry itself. The placeholder shows while
                // dropdownAccount matches no item, for example when the list is empty.
                content.OpenComponent<RadzenDropDown<string>>(35);
                content.AddComponentParameter(36, "Data", alarmTransmissionList);
                content.AddComponentParameter(37, "Placeholder", "No account exists...");
                content.AddComponentParameter(38, "Style", "margin-left: 17px; margin-top: 0px; width: 456px");
                content.AddComponentParameter(39, "Name", "DropdownAccount");
                // Change and ValueChanged are both wired. ValueChanged stores the selection in
                // dropdownAccount, and Change passes the same value as an object to
                // DropdownAccountChange. Radzen raises ValueChanged first, so the handler can
                // already read the new selection from the field.
                content.AddComponentParameter(40, "Change", EventCallback.Factory.Create<object>(this, DropdownAccountChange));
                content.AddComponentParameter(41, "Value", dropdownAccount);
                content.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => dropdownAccount = value));
                // ValueExpression tells the component which member it is bound to. Radzen builds
                // the form field identifier from it, so without it the component cannot report
                // changes of this field to an edit context. The binding itself would still work.
                // The same Value, ValueChanged and ValueExpression triple is repeated for every
                // input below.
                content.AddComponentParameter(43, "ValueExpression", (Expression<Func<string>>)(() => dropdownAccount));
                content.CloseComponent();
                content.AddMarkupContent(44, "\n            ");
                content.OpenComponent<RadzenButton>(45);
                content.AddComponentParameter(46, "ButtonStyle", ButtonStyle.Info);
                content.AddComponentParameter(47, "Style", "left: 5px; margin-left: 5px; margin-top: 0px; padding-top: ; position: static; vertical-align: top; width: 140px");
                content.AddComponentParameter(48, "Text", "New");
                // When btnNewVisible is false Radzen renders nothing for this button, so its
                // MouseEnter and Click handlers cannot fire. The delete button beside it has no
                // Visible parameter and keeps Radzen's default.
                content.AddComponentParameter(49, "Visible", btnNewVisible);
                // MouseEnter gives the handler an ElementReference to the hovered element. A popup
                // such as a tooltip can anchor itself to that reference. Each help icon below uses
                // the same pattern.
                content.AddComponentParameter(50, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, BtnCreateNewAccountMouseEnter));
                // Clicking New calls BtnCreateNewAccountClick. Because the callback's receiver is
                // this page, the event is dispatched through it, which is how Blazor picks the
                // component to refresh after the handler finishes.
                content.AddComponentParameter(51, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnCreateNewAccountClick));
                content.CloseComponent();
                content.AddMarkupContent(52, "\n            ");
                content.OpenComponent<RadzenButton>(53);
                content.AddComponentParameter(54, "ButtonStyle", ButtonStyle.Danger);
                content.AddComponentParameter(55, "Style", "margin-left: 7px; margin-top: 0px; vertical-align: top; width: 140px");
                content.AddComponentParameter(56, "Text", "Delete account");
                // Delete account calls BtnDeleteAccountClick. This button is wired only for Click
                // and has no hover callback.
                content.AddComponentParameter(57, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnDeleteAccountClick));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(58, "\n        ");

                // The settings fieldset has a fixed pixel height, so extra rows added inside it
                // overflow the frame instead of stretching it.
                content.OpenComponent<RadzenFieldset>(59);
                content.AddComponentParameter(60, "Style", "height: 444.0000305175781px");
                content.AddComponentParameter(61, "Text", "Settings");
                // A further deferred fragment. Its rows are built when the fieldset renders its
                // content, and their sequence numbers continue the single ascending series of the
                // method.
                content.AddAttribute(62, "ChildContent", (RenderFragment)(settings =>
                {
                    settings.OpenElement(63, "div");
                    settings.AddAttribute(64, "class", "row");
                    settings.OpenElement(65, "div");
                    // Here col-md-2 keeps the label beside the box already at medium width. The
                    // next rows use col-md-12, which stacks their labels above the box at that
                    // width.
                    settings.AddAttribute(66, "class", "col-xl-2 col-md-2");
                    settings.AddAttribute(67, "style", "top: 7px; vertical-align: baseline");
                    settings.OpenComponent<RadzenLabel>(68);
                    settings.AddComponentParameter(69, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
                    settings.AddComponentParameter(70, "Text", "Account name:");
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.AddMarkupContent(71, "\n              ");
                    settings.OpenElement(72, "div");
                    settings.AddAttribute(73, "class", "col-md-8 col-lg-8 col-xl-8");
                    settings.AddAttribute(74, "style", "padding-top: 5px; text-align: left");
                    settings.OpenComponent<RadzenTextBox>(75);
                    // The same txbAccountNumberReadonly flag drives the account name, webhook URL
                    // and webhook poll URL boxes, so setting it locks or unlocks all three at
                    // once.
                    settings.AddComponentParameter(76, "ReadOnly", txbAccountNumberReadonly);
                    settings.AddComponentParameter(77, "Style", "padding-left: ; width: 456px");
                    // The Name strings are the identifiers Radzen validators refer to an input by.
                    // All of them on this page differ from each other, but they do not follow the
                    // bound fields: this box binds txbAccountNameValue under the name
                    // TxbAccountNumber.
                    settings.AddComponentParameter(78, "Name", "TxbAccountNumber");
                    settings.AddComponentParameter(79, "Value", txbAccountNameValue);
                    // The lambda assigns the edited text straight to the field. The field then
                    // shows on the next render, and nothing else is notified.
                    settings.AddComponentParameter(80, "ValueChanged", EventCallback.Factory.Create<string>(this, value => txbAccountNameValue = value));
                    settings.AddComponentParameter(81, "ValueExpression", (Expression<Func<string>>)(() => txbAccountNameValue));
                    settings.CloseComponent();
                    settings.AddMarkupContent(82, "\n                ");
                    settings.OpenComponent<RadzenIcon>(83);
                    // help_outline is the icon font name for the question-mark glyph. Hovering the
                    // glyph calls Icon0MouseEnter.
                    settings.AddComponentParameter(84, "Icon", "help_outline");
                    settings.AddComponentParameter(85, "Style", "padding-left: 5px; vertical-align: middle");
                    settings.AddComponentParameter(86, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon0MouseEnter));
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.CloseElement();
                    settings.AddMarkupContent(87, "\n            ");

                    settings.OpenElement(88, "div");
                    settings.AddAttribute(89, "class", "row");
                    settings.OpenElement(90, "div");
                    settings.AddAttribute(91, "class", "col-md-12 col-xl-2");
                    settings.AddAttribute(92, "style", "top: 7px; vertical-align: baseline");
                    settings.OpenComponent<RadzenLabel>(93);
                    settings.AddComponentParameter(94, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
                    settings.AddComponentParameter(95, "Text", "Webhook URL:");
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.AddMarkupContent(96, "\n              ");
                    settings.OpenElement(97, "div");
                    settings.AddAttribute(98, "class", "col-md-8  col-xl-8 col-lg-8");
                    settings.AddAttribute(99, "style", "padding-top: 5px; text-align: left");
                    // Bound to txbWebhookValue. It shares the read-only flag of the account name
                    // box above it.
                    settings.OpenComponent<RadzenTextBox>(100);
                    settings.AddComponentParameter(101, "ReadOnly", txbAccountNumberReadonly);
                    settings.AddComponentParameter(102, "Style", "padding-bottom: ; padding-left: ; width: 456px");
                    settings.AddComponentParameter(103, "Name", "TxbAccount");
                    settings.AddComponentParameter(104, "Value", txbWebhookValue);
                    settings.AddComponentParameter(105, "ValueChanged", EventCallback.Factory.Create<string>(this, value => txbWebhookValue = value));
                    settings.AddComponentParameter(106, "ValueExpression", (Expression<Func<string>>)(() => txbWebhookValue));
                    settings.CloseComponent();
                    settings.AddMarkupContent(107, "\n                ");
                    settings.OpenComponent<RadzenIcon>(108);
                    settings.AddComponentParameter(109, "Icon", "help_outline");
                    settings.AddComponentParameter(110, "Style", "padding-left: 5px; vertical-align: middle");
                    settings.AddComponentParameter(111, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon1MouseEnter));
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.CloseElement();
                    settings.AddMarkupContent(112, "\n            ");

                    settings.OpenElement(113, "div");
                    settings.AddAttribute(114, "class", "row");
                    settings.OpenElement(115, "div");
                    settings.AddAttribute(116, "class", "col-md-12 col-xl-2");
                    settings.AddAttribute(117, "style", "top: 7px; vertical-align: baseline");
                    settings.OpenComponent<RadzenLabel>(118);
                    settings.AddComponentParameter(119, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
                    settings.AddComponentParameter(120, "Text", "Webhook poll URL:");
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.AddMarkupContent(121, "\n              ");
                    settings.OpenElement(122, "div");
                    settings.AddAttribute(123, "class", "col-md-8  col-xl-8 col-lg-8");
                    settings.AddAttribute(124, "style", "padding-top: 5px; text-align: left");
                    // Bound to txbWebhookPollingValue under the name Textbox0. It follows the same
                    // read-only flag as the two boxes above.
                    settings.OpenComponent<RadzenTextBox>(125);
                    settings.AddComponentParameter(126, "ReadOnly", txbAccountNumberReadonly);
                    settings.AddComponentParameter(127, "Style", "padding-bottom: ; padding-left: ; width: 456px");
                    settings.AddComponentParameter(128, "Name", "Textbox0");
                    settings.AddComponentParameter(129, "Value", txbWebhookPollingValue);
                    settings.AddComponentParameter(130, "ValueChanged", EventCallback.Factory.Create<string>(this, value => txbWebhookPollingValue = value));
                    settings.AddComponentParameter(131, "ValueExpression", (Expression<Func<string>>)(() => txbWebhookPollingValue));
                    settings.CloseComponent();
                    settings.AddMarkupContent(132, "\n                ");
                    settings.OpenComponent<RadzenIcon>(133);
                    settings.AddComponentParameter(134, "Icon", "help_outline");
                    settings.AddComponentParameter(135, "Style", "padding-left: 5px; vertical-align: middle");
                    // The help icons call Icon0 to Icon6 out of visual order, and this row uses
                    // Icon4. Match a hover text to its row by the handler wired here, not by
                    // position.
                    settings.AddComponentParameter(136, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon4MouseEnter));
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.CloseElement();
                    settings.AddMarkupContent(137, "\n            ");

                    settings.OpenElement(138, "div");
                    settings.AddAttribute(139, "style", "padding-top: 7px");
                    settings.AddAttribute(140, "class", "row");
                    settings.OpenElement(141, "div");
                    settings.AddAttribute(142, "class", "col-md-12 col-xl-2");
                    settings.AddAttribute(143, "style", "top: 7px");
                    settings.OpenComponent<RadzenLabel>(144);
                    settings.AddComponentParameter(145, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
                    settings.AddComponentParameter(146, "Text", "Link type:");
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.AddMarkupContent(147, "\n              ");
                    settings.OpenElement(148, "div");
                    settings.AddAttribute(149, "class", "col-md-12 col-xl-2");
                    settings.AddAttribute(150, "style", "padding-top: 5px; text-align: left");
                    // The items come from dropdownLinkType and the selection goes to the separate
                    // field dropdownLinkTypeValue. The items are strings, so the stored value is
                    // the chosen string. No Change handler is wired, so picking a link type only
                    // updates the field.
                    settings.OpenComponent<RadzenDropDown<string>>(151);
                    settings.AddComponentParameter(152, "Data", dropdownLinkType);
                    settings.AddComponentParameter(153, "Placeholder", "Select a link type...");
                    settings.AddComponentParameter(154, "Style", "width: 456px");
                    settings.AddComponentParameter(155, "Name", "Dropdown0");
                    settings.AddComponentParameter(156, "Value", dropdownLinkTypeValue);
                    settings.AddComponentParameter(157, "ValueChanged", EventCallback.Factory.Create<string>(this, value => dropdownLinkTypeValue = value));
                    settings.AddComponentParameter(158, "ValueExpression", (Expression<Func<string>>)(() => dropdownLinkTypeValue));
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.CloseElement();
                    settings.AddMarkupContent(159, "\n            ");

                    settings.OpenElement(160, "div");
                    settings.AddAttribute(161, "style", "padding-bottom: 7px; padding-top: 5px");
                    settings.AddAttribute(162, "class", "row");
                    settings.OpenElement(163, "div");
                    settings.AddAttribute(164, "class", "col-md-2 col-lg-2 col-xl-2");
                    settings.OpenComponent<RadzenLabel>(165);
                    settings.AddComponentParameter(166, "Text", "Short link:");
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.AddMarkupContent(167, "\n              ");
                    settings.OpenElement(168, "div");
                    settings.AddAttribute(169, "class", "col-md-10 col-lg-10 col-xl-10");
                    // checkboxShortLink holds the state the checkbox shows. Checkbox0Change
                    // receives the new bool as well, so it runs on every toggle.
                    settings.OpenComponent<RadzenCheckBox<bool>>(170);
                    settings.AddComponentParameter(171, "Name", "Checkbox0");
                    settings.AddComponentParameter(172, "Change", EventCallback.Factory.Create<bool>(this, Checkbox0Change));
                    settings.AddComponentParameter(173, "Value", checkboxShortLink);
                    settings.AddComponentParameter(174, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => checkboxShortLink = value));
                    settings.AddComponentParameter(175, "ValueExpression", (Expression<Func<bool>>)(() => checkboxShortLink));
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.CloseElement();
                    settings.AddMarkupContent(176, "\n            ");

                    settings.OpenElement(177, "div");
                    settings.AddAttribute(178, "style", "padding-top: 7px");
                    settings.AddAttribute(179, "class", "row");
                    settings.OpenElement(180, "div");
                    settings.AddAttribute(181, "class", "col-md-12 col-xl-2");
                    settings.AddAttribute(182, "style", "top: 7px");
                    settings.OpenComponent<RadzenLabel>(183);
                    settings.AddComponentParameter(184, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
                    settings.AddComponentParameter(185, "Text", "User group:");
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.AddMarkupContent(186, "\n              ");
                    settings.OpenElement(187, "div");
                    settings.AddAttribute(188, "class", "col-md-8 col-lg-8 col-xl-8");
                    settings.AddAttribute(189, "style", "padding-top: 5px; text-align: left");
                    // Items in UserGroups are objects. TextProperty name picks what is displayed
                    // and ValueProperty id picks what is stored, so dropdownLinkUserGroup holds
                    // the chosen group's id as a string, not its name. For a group shown as
                    // Operators, the field receives that item's id.
                    settings.OpenComponent<RadzenDropDown<string>>(190);
                    settings.AddComponentParameter(191, "Data", UserGroups);
                    settings.AddComponentParameter(192, "Multiple", false);
                    settings.AddComponentParameter(193, "Placeholder", "Select a usergroup...");
                    settings.AddComponentParameter(194, "Style", "width: 456px");
                    settings.AddComponentParameter(195, "TextProperty", "name");
                    settings.AddComponentParameter(196, "ValueProperty", "id");
                    settings.AddComponentParameter(197, "Name", "DropdownUserGroup");
                    settings.AddComponentParameter(198, "Value", dropdownLinkUserGroup);
                    settings.AddComponentParameter(199, "ValueChanged", EventCallback.Factory.Create<string>(this, value => dropdownLinkUserGroup = value));
                    settings.AddComponentParameter(200, "ValueExpression", (Expression<Func<string>>)(() => dropdownLinkUserGroup));
                    settings.CloseComponent();
                    settings.AddMarkupContent(201, "\n                ");
                    settings.OpenComponent<RadzenIcon>(202);
                    settings.AddComponentParameter(203, "Icon", "help_outline");
                    settings.AddComponentParameter(204, "Style", "padding-left: 5px; vertical-align: middle");
                    // Icon5MouseEnter belongs to the user group row.
                    settings.AddComponentParameter(205, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon5MouseEnter));
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.CloseElement();
                    settings.AddMarkupContent(206, "\n            ");

                    settings.OpenElement(207, "div");
                    settings.AddAttribute(208, "style", "height: 49.50000762939453px; padding-top: 7px");
                    settings.AddAttribute(209, "class", "row");
                    settings.OpenElement(210, "div");
                    settings.AddAttribute(211, "class", "col-md-12 col-xl-2");
                    settings.AddAttribute(212, "style", "top: 7px");
                    settings.OpenComponent<RadzenLabel>(213);
                    settings.AddComponentParameter(214, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
                    settings.AddComponentParameter(215, "Text", "Polling time:");
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.AddMarkupContent(216, "\n              ");
                    settings.OpenElement(217, "div");
                    settings.AddAttribute(218, "class", "col-md-8 col-lg-8 col-xl-8");
                    settings.AddAttribute(219, "style", "padding-top: 5px; text-align: left");
                    // Min is declared as decimal?. Parameters set through the builder are assigned
                    // without conversion, so the value has to be a decimal, which the m suffix
                    // supplies. A plain int 0 would fail when assigned. With Min 0 the input does
                    // not accept a negative polling time.
                    settings.OpenComponent<RadzenNumeric<int>>(220);
                    settings.AddComponentParameter(221, "Min", (decimal?)0m);
                    // The polling time has its own read-only flag, numericPollingTimeReadonly. It
                    // can be locked independently of the three text boxes above.
                    settings.AddComponentParameter(222, "ReadOnly", numericPollingTimeReadonly);
                    settings.AddComponentParameter(223, "Style", "width: 456px");
                    settings.AddComponentParameter(224, "Name", "Numeric0");
                    settings.AddComponentParameter(225, "Value", numericPollingTimeValue);
                    // The bound type is int, so the callback and expression are typed int as well.
                    // A mismatch between the generic argument and these types fails at render
                    // time, not at compile time.
                    settings.AddComponentParameter(226, "ValueChanged", EventCallback.Factory.Create<int>(this, value => numericPollingTimeValue = value));
                    settings.AddComponentParameter(227, "ValueExpression", (Expression<Func<int>>)(() => numericPollingTimeValue));
                    settings.CloseComponent();
                    settings.AddMarkupContent(228, "\n                ");
                    settings.OpenComponent<RadzenIcon>(229);
                    settings.AddComponentParameter(230, "Icon", "help_outline");
                    settings.AddComponentParameter(231, "Style", "padding-left: 5px; vertical-align: middle");
                    settings.AddComponentParameter(232, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon2MouseEnter));
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.CloseElement();
                    settings.AddMarkupContent(233, "\n            ");

                    settings.OpenElement(234, "div");
                    settings.AddAttribute(235, "class", "row");
                    settings.OpenElement(236, "div");
                    settings.AddAttribute(237, "class", "col-xl-2 col-md-2");
                    settings.AddAttribute(238, "style", "top: 7px");
                    settings.OpenComponent<RadzenLabel>(239);
                    settings.AddComponentParameter(240, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: sub; width: 131.3303680419922px");
                    settings.AddComponentParameter(241, "Text", "Link expiration time:");
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.AddMarkupContent(242, "\n              ");
                    settings.OpenElement(243, "div");
                    settings.AddAttribute(244, "class", "col-md-8 col-lg-8 col-xl-8");
                    settings.AddAttribute(245, "style", "padding-top: 5px; text-align: left");
                    settings.OpenComponent<RadzenNumeric<int>>(246);
                    // Min 1 keeps the link expiration time at one or more, so an entry of 0 is
                    // raised to 1 by the input. This numeric has no ReadOnly parameter and stays
                    // editable while the polling time may be locked.
                    settings.AddComponentParameter(247, "Min", (decimal?)1m);
                    settings.AddComponentParameter(248, "Style", "width: 456px");
                    settings.AddComponentParameter(249, "Name", "NumericExpirationTime");
                    settings.AddComponentParameter(250, "Value", linkExpiration);
                    settings.AddComponentParameter(251, "ValueChanged", EventCallback.Factory.Create<int>(this, value => linkExpiration = value));
                    settings.AddComponentParameter(252, "ValueExpression", (Expression<Func<int>>)(() => linkExpiration));
                    settings.CloseComponent();
                    settings.AddMarkupContent(253, "\n                ");
                    settings.OpenComponent<RadzenIcon>(254);
                    settings.AddComponentParameter(255, "Icon", "help_outline");
                    settings.AddComponentParameter(256, "Style", "padding-left: 5px; vertical-align: middle");
                    // Icon6MouseEnter belongs to the expiration row, the last help icon in the
                    // settings fieldset.
                    settings.AddComponentParameter(257, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon6MouseEnter));
                    settings.CloseComponent();
                    settings.CloseElement();
                    settings.CloseElement();
                }));
                // Closes the settings fieldset. The two CloseElement calls then end the col-md-12
                // column and the row opened before the divider, in reverse order of opening.
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(258, "\n    ");

                // The connection fieldset is added straight to the content with no row or column
                // wrapper, unlike the settings and schedules fieldsets.
                content.OpenComponent<RadzenFieldset>(259);
                content.AddComponentParameter(260, "Text", "Wisenet Wave Settings");
                content.AddAttribute(261, "ChildContent", (RenderFragment)(wave =>
                {
                    wave.OpenElement(262, "div");
                    wave.AddAttribute(263, "class", "row");
                    wave.OpenElement(264, "div");
                    wave.AddAttribute(265, "class", "col-xl-2 col-md-2 col-lg-2");
                    wave.AddAttribute(266, "style", "top: 7px");
                    wave.OpenComponent<RadzenLabel>(267);
                    wave.AddComponentParameter(268, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
                    wave.AddComponentParameter(269, "Text", "Type:");
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.AddMarkupContent(270, "\n          ");
                    wave.OpenElement(271, "div");
                    wave.AddAttribute(272, "class", "col-xl-10 col-lg-10 col-md-10");
                    wave.AddAttribute(273, "style", "margin-bottom: 0px; margin-top: 0px; padding-top: 5px; text-align: left");
                    // The chosen connection type goes to waveConnectionType, and Dropdown3Change
                    // receives it after the binding has stored it. The dropdown lists the strings
                    // in dropdownConnectionType.
                    wave.OpenComponent<RadzenDropDown<string>>(274);
                    wave.AddComponentParameter(275, "AllowSelectAll", false);
                    wave.AddComponentParameter(276, "Data", dropdownConnectionType);
                    wave.AddComponentParameter(277, "Multiple", false);
                    wave.AddComponentParameter(278, "Placeholder", "No type selected...");
                    wave.AddComponentParameter(279, "SelectAllText", "Select all...");
                    wave.AddComponentParameter(280, "Style", "width: 456px");
                    wave.AddComponentParameter(281, "Name", "Dropdown3");
                    wave.AddComponentParameter(282, "Change", EventCallback.Factory.Create<object>(this, Dropdown3Change));
                    wave.AddComponentParameter(283, "Value", waveConnectionType);
                    wave.AddComponentParameter(284, "ValueChanged", EventCallback.Factory.Create<string>(this, value => waveConnectionType = value));
                    wave.AddComponentParameter(285, "ValueExpression", (Expression<Func<string>>)(() => waveConnectionType));
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.CloseElement();
                    wave.AddMarkupContent(286, "\n        ");

                    wave.OpenElement(287, "div");
                    wave.AddAttribute(288, "class", "row");
                    // The row's whole inline style comes from rowLocalConnectionStyle, so the base
                    // class can change how this host row looks, for example hide it, by changing
                    // that string and re-rendering. rowCloudConnectionStyle does the same for the
                    // System row further down.
                    wave.AddAttribute(289, "style", rowLocalConnectionStyle);
                    wave.OpenElement(290, "div");
                    wave.AddAttribute(291, "class", "col-xl-2 col-md-2");
                    wave.AddAttribute(292, "style", "top: 7px; vertical-align: baseline");
                    wave.OpenComponent<RadzenLabel>(293);
                    wave.AddComponentParameter(294, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
                    wave.AddComponentParameter(295, "Text", "Host:");
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.AddMarkupContent(296, "\n          ");
                    wave.OpenElement(297, "div");
                    wave.AddAttribute(298, "class", "col-md-8 col-xl-8");
                    wave.AddAttribute(299, "style", "padding-top: 5px; text-align: left");
                    wave.OpenComponent<RadzenTextBox>(300);
                    // ReadOnly is fixed to false, so the host, user and password inputs stay
                    // editable whatever the read-only flags above say.
                    wave.AddComponentParameter(301, "ReadOnly", false);
                    wave.AddComponentParameter(302, "Style", "padding-left: ; width: 456px");
                    wave.AddComponentParameter(303, "Name", "TxbWaveServer");
                    wave.AddComponentParameter(304, "Change", EventCallback.Factory.Create<string>(this, TxbWaveServerChange));
                    // The host text box and the System dropdown further down both bind SystemBind.
                    // Whichever was edited last sets it, so a typed host name and a chosen system
                    // id share one field, and each input displays the other's last value.
                    wave.AddComponentParameter(305, "Value", SystemBind);
                    wave.AddComponentParameter(306, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SystemBind = value));
                    wave.AddComponentParameter(307, "ValueExpression", (Expression<Func<string>>)(() => SystemBind));
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.CloseElement();
                    wave.AddMarkupContent(308, "\n        ");

                    wave.OpenElement(309, "div");
                    wave.AddAttribute(310, "class", "row");
                    wave.OpenElement(311, "div");
                    wave.AddAttribute(312, "class", "col-md-12 col-xl-2");
                    wave.AddAttribute(313, "style", "top: 7px; vertical-align: baseline");
                    wave.OpenComponent<RadzenLabel>(314);
                    wave.AddComponentParameter(315, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
                    wave.AddComponentParameter(316, "Text", "User:");
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.AddMarkupContent(317, "\n          ");
                    wave.OpenElement(318, "div");
                    wave.AddAttribute(319, "class", "col-md-8 col-lg-8 col-xl-8");
                    wave.AddAttribute(320, "style", "padding-top: 5px; text-align: left");
                    wave.OpenComponent<RadzenTextBox>(321);
                    wave.AddComponentParameter(322, "ReadOnly", false);
                    wave.AddComponentParameter(323, "Style", "padding-left: ; width: 456px");
                    wave.AddComponentParameter(324, "Name", "TxbWaveUser");
                    // TxbWaveUserChange receives the user name text alongside the binding into
                    // waveUserName.
                    wave.AddComponentParameter(325, "Change", EventCallback.Factory.Create<string>(this, TxbWaveUserChange));
                    wave.AddComponentParameter(326, "Value", waveUserName);
                    wave.AddComponentParameter(327, "ValueChanged", EventCallback.Factory.Create<string>(this, value => waveUserName = value));
                    wave.AddComponentParameter(328, "ValueExpression", (Expression<Func<string>>)(() => waveUserName));
                    wave.CloseComponent();
                    wave.AddMarkupContent(329, "\n            ");
                    wave.OpenComponent<RadzenIcon>(330);
                    wave.AddComponentParameter(331, "Icon", "help_outline");
                    wave.AddComponentParameter(332, "Style", "padding-left: 5px; vertical-align: middle");
                    wave.AddComponentParameter(333, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon3MouseEnter));
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.CloseElement();
                    wave.AddMarkupContent(334, "\n        ");

                    wave.OpenElement(335, "div");
                    wave.AddAttribute(336, "class", "row");
                    wave.OpenElement(337, "div");
                    wave.AddAttribute(338, "class", "col-md-12 col-xl-2");
                    wave.AddAttribute(339, "style", "top: 7px; vertical-align: baseline");
                    wave.OpenComponent<RadzenLabel>(340);
                    wave.AddComponentParameter(341, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
                    wave.AddComponentParameter(342, "Text", "Password:");
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.AddMarkupContent(343, "\n          ");
                    wave.OpenElement(344, "div");
                    wave.AddAttribute(345, "class", "col-md-8 col-lg-8 col-xl-8");
                    wave.AddAttribute(346, "style", "padding-top: 5px; text-align: left");
                    // RadzenPassword masks the characters only on screen. wavePassword holds the
                    // typed text as a plain string, and TxbWavePasswordChange receives the same
                    // string.
                    wave.OpenComponent<RadzenPassword>(347);
                    wave.AddComponentParameter(348, "Style", "width: 456px");
                    wave.AddComponentParameter(349, "Name", "TxbWavePassword");
                    wave.AddComponentParameter(350, "Change", EventCallback.Factory.Create<string>(this, TxbWavePasswordChange));
                    wave.AddComponentParameter(351, "Value", wavePassword);
                    wave.AddComponentParameter(352, "ValueChanged", EventCallback.Factory.Create<string>(this, value => wavePassword = value));
                    wave.AddComponentParameter(353, "ValueExpression", (Expression<Func<string>>)(() => wavePassword));
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.CloseElement();
                    wave.AddMarkupContent(354, "\n        ");

                    wave.OpenElement(355, "div");
                    wave.AddAttribute(356, "class", "row");
                    wave.AddAttribute(357, "style", rowCloudConnectionStyle);
                    wave.OpenElement(358, "div");
                    wave.AddAttribute(359, "class", "col-xl-2 col-md-2 col-lg-2");
                    wave.AddAttribute(360, "style", "top: 7px");
                    wave.OpenComponent<RadzenLabel>(361);
                    wave.AddComponentParameter(362, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
                    wave.AddComponentParameter(363, "Text", "System:");
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.AddMarkupContent(364, "\n          ");
                    wave.OpenElement(365, "div");
                    wave.AddAttribute(366, "class", "col-xl-10 col-lg-10 col-md-10");
                    wave.AddAttribute(367, "style", "margin-bottom: 0px; margin-top: 0px; padding-top: 5px; text-align: left");
                    wave.OpenComponent<RadzenDropDown<string>>(368);
                    wave.AddComponentParameter(369, "AllowSelectAll", false);
                    // CloudSystems items are shown by name and stored by id. The chosen id lands
                    // in SystemBind, the same field the host box writes, before Dropdown4Change
                    // runs.
                    wave.AddComponentParameter(370, "Data", CloudSystems);
                    wave.AddComponentParameter(371, "Multiple", false);
                    wave.AddComponentParameter(372, "Placeholder", "No system selected...");
                    wave.AddComponentParameter(373, "SelectAllText", "Select all...");
                    wave.AddComponentParameter(374, "Style", "width: 456px");
                    wave.AddComponentParameter(375, "TextProperty", "name");
                    wave.AddComponentParameter(376, "ValueProperty", "id");
                    wave.AddComponentParameter(377, "Name", "Dropdown4");
                    wave.AddComponentParameter(378, "Change", EventCallback.Factory.Create<object>(this, Dropdown4Change));
                    wave.AddComponentParameter(379, "Value", SystemBind);
                    wave.AddComponentParameter(380, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SystemBind = value));
                    wave.AddComponentParameter(381, "ValueExpression", (Expression<Func<string>>)(() => SystemBind));
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.CloseElement();
                    wave.AddMarkupContent(382, "\n        ");

                    wave.OpenElement(383, "div");
                    wave.AddAttribute(384, "class", "row");
                    wave.OpenElement(385, "div");
                    wave.AddAttribute(386, "class", "col-xl-2 col-md-2 col-lg-2");
                    wave.AddAttribute(387, "style", "top: 7px");
                    wave.OpenComponent<RadzenLabel>(388);
                    wave.AddComponentParameter(389, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
                    wave.AddComponentParameter(390, "Text", "Servers:");
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.AddMarkupContent(391, "\n          ");
                    wave.OpenElement(392, "div");
                    wave.AddAttribute(393, "class", "col-xl-10 col-lg-10 col-md-10");
                    wave.AddAttribute(394, "style", "margin-bottom: 0px; margin-top: 0px; padding-top: 5px; text-align: left");
                    wave.OpenComponent<RadzenDropDown<string>>(395);
                    wave.AddComponentParameter(396, "AllowSelectAll", false);
                    // ServersInfo items are shown by name. ServerBind receives the chosen server's
                    // id, and DropdownWaveServersChange gets the same value.
                    wave.AddComponentParameter(397, "Data", ServersInfo);
                    wave.AddComponentParameter(398, "Multiple", false);
                    wave.AddComponentParameter(399, "Placeholder", "No server selected...");
                    wave.AddComponentParameter(400, "SelectAllText", "Select all...");
                    wave.AddComponentParameter(401, "Style", "width: 456px");
                    wave.AddComponentParameter(402, "TextProperty", "name");
                    wave.AddComponentParameter(403, "ValueProperty", "id");
                    wave.AddComponentParameter(404, "Name", "DropdownWaveServers");
                    wave.AddComponentParameter(405, "Change", EventCallback.Factory.Create<object>(this, DropdownWaveServersChange));
                    wave.AddComponentParameter(406, "Value", ServerBind);
                    wave.AddComponentParameter(407, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ServerBind = value));
                    wave.AddComponentParameter(408, "ValueExpression", (Expression<Func<string>>)(() => ServerBind));
                    wave.CloseComponent();
                    wave.AddMarkupContent(409, "\n            ");
                    wave.OpenComponent<RadzenLabel>(410);
                    wave.AddComponentParameter(411, "Style", "display: inline-block; margin-bottom: 0px; margin-left: 8px; margin-top: 10px; vertical-align: top");
                    // The label to the right of the servers dropdown shows waveConnectionStatus.
                    // Its text changes only when that field changes and the page renders again.
                    wave.AddComponentParameter(412, "Text", waveConnectionStatus);
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.CloseElement();
                    wave.AddMarkupContent(413, "\n        ");

                    wave.OpenElement(414, "div");
                    wave.AddAttribute(415, "style", "padding-top: 5px");
                    wave.AddAttribute(416, "class", "row");
                    wave.OpenElement(417, "div");
                    wave.AddAttribute(418, "class", "col-xl-2 col-md-2 col-lg-2");
                    wave.AddAttribute(419, "style", "top: 7px");
                    wave.OpenComponent<RadzenLabel>(420);
                    wave.AddComponentParameter(421, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
                    wave.AddComponentParameter(422, "Text", "Cameras:");
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.AddMarkupContent(423, "\n          ");
                    wave.OpenElement(424, "div");
                    wave.AddAttribute(425, "class", "col-xl-10 col-lg-10 col-md-10");
                    wave.AddAttribute(426, "style", "margin-bottom: 0px; margin-top: 0px; padding-top: 5px; text-align: left");
                    // Multiple selection binds a list, so the generic argument is List<string> and
                    // CameraBind receives the ids of all selected cameras. The ValueChanged and
                    // ValueExpression types must match List<string> too. AllowSelectAll adds an
                    // option that selects every camera at once, labelled by SelectAllText.
                    wave.OpenComponent<RadzenDropDown<List<string>>>(427);
                    wave.AddComponentParameter(428, "AllowSelectAll", true);
                    wave.AddComponentParameter(429, "Data", Cameras);
                    wave.AddComponentParameter(430, "Multiple", true);
                    wave.AddComponentParameter(431, "Placeholder", "No device selected...");
                    wave.AddComponentParameter(432, "SelectAllText", "Select all...");
                    wave.AddComponentParameter(433, "Style", "width: 456px");
                    wave.AddComponentParameter(434, "TextProperty", "name");
                    wave.AddComponentParameter(435, "ValueProperty", "id");
                    wave.AddComponentParameter(436, "Name", "Dropdown1");
                    // Dropdown1Change receives the selected camera list boxed as object, so a
                    // handler that needs the ids has to cast it back.
                    wave.AddComponentParameter(437, "Change", EventCallback.Factory.Create<object>(this, Dropdown1Change));
                    wave.AddComponentParameter(438, "Value", CameraBind);
                    wave.AddComponentParameter(439, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => CameraBind = value));
                    wave.AddComponentParameter(440, "ValueExpression", (Expression<Func<List<string>>>)(() => CameraBind));
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.CloseElement();
                    wave.AddMarkupContent(441, "\n        ");

                    wave.OpenElement(442, "div");
                    wave.AddAttribute(443, "style", "padding-top: 5px");
                    wave.AddAttribute(444, "class", "row");
                    wave.OpenElement(445, "div");
                    wave.AddAttribute(446, "class", "col-2 col-sm-2 col-md-2 col-lg-2 col-xl-2");
                    wave.OpenComponent<RadzenLabel>(447);
                    wave.AddComponentParameter(448, "Style", "margin-bottom: 0px; padding-bottom: 0px; vertical-align: baseline; width: 130.8303680419922px");
                    wave.AddComponentParameter(449, "Text", "Create arm/disarm button for users:");
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.AddMarkupContent(450, "\n          ");
                    wave.OpenElement(451, "div");
                    wave.AddAttribute(452, "class", "col-md-10");
                    wave.OpenComponent<RadzenDropDown<List<string>>>(453);
                    // Users are shown by their NameEmail member and stored by id, so UserBind
                    // collects user ids. AllowSelectAll is not set here, so users are picked one
                    // by one.
                    wave.AddComponentParameter(454, "Data", Users);
                    wave.AddComponentParameter(455, "Multiple", true);
                    wave.AddComponentParameter(456, "Placeholder", "Select users...");
                    wave.AddComponentParameter(457, "Style", "margin-left: ; width: 456px");
                    wave.AddComponentParameter(458, "TextProperty", "NameEmail");
                    wave.AddComponentParameter(459, "ValueProperty", "id");
                    wave.AddComponentParameter(460, "Name", "Dropdown2");
                    wave.AddComponentParameter(461, "Change", EventCallback.Factory.Create<object>(this, Dropdown2Change));
                    wave.AddComponentParameter(462, "Value", UserBind);
                    wave.AddComponentParameter(463, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => UserBind = value));
                    wave.AddComponentParameter(464, "ValueExpression", (Expression<Func<List<string>>>)(() => UserBind));
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.CloseElement();
                    wave.AddMarkupContent(465, "\n        ");

                    wave.OpenElement(466, "div");
                    wave.AddAttribute(467, "style", "margin-top: 5px");
                    wave.AddAttribute(468, "class", "row");
                    // The empty col-md-2 is static markup that indents the buttons under the input
                    // column. Static markup is inserted as a fixed block, so it cannot carry
                    // bindings or handlers.
                    wave.AddMarkupContent(469, "<div class=\"col-md-2\"></div>\n          ");
                    wave.OpenElement(470, "div");
                    wave.AddAttribute(471, "class", "col-md-10");
                    wave.OpenComponent<RadzenButton>(472);
                    // The create buttons call Button0Click, Button1Click, Button2Click and
                    // Button5Click. None has a Visible parameter, so all four render on each pass.
                    wave.AddComponentParameter(473, "Text", "Create alarm rules");
                    wave.AddComponentParameter(474, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button0Click));
                    wave.CloseComponent();
                    wave.AddMarkupContent(475, "\n            ");
                    wave.OpenComponent<RadzenButton>(476);
                    wave.AddComponentParameter(477, "Style", "margin-left: 5px");
                    wave.AddComponentParameter(478, "Text", "Create technical alarm rules");
                    wave.AddComponentParameter(479, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button1Click));
                    wave.CloseComponent();
                    wave.AddMarkupContent(480, "\n            ");
                    wave.OpenComponent<RadzenButton>(481);
                    wave.AddComponentParameter(482, "Style", "margin-left: 5px");
                    wave.AddComponentParameter(483, "Text", "Create button arm/disarm");
                    wave.AddComponentParameter(484, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button2Click));
                    wave.CloseComponent();
                    wave.AddMarkupContent(485, "\n            ");
                    wave.OpenComponent<RadzenButton>(486);
                    wave.AddComponentParameter(487, "Style", "margin-left: 5px; padding-left: ");
                    wave.AddComponentParameter(488, "Text", "Create Override button");
                    // The override button is wired to Button5Click. Button3Click and Button4Click
                    // belong to the schedule date buttons, so the handler numbers do not follow
                    // the on-screen order.
                    wave.AddComponentParameter(489, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button5Click));
                    wave.CloseComponent();
                    wave.CloseElement();
                    wave.CloseElement();
                }));
                content.CloseComponent();
                content.AddMarkupContent(490, "\n    ");

                // The schedules fieldset is wrapped in its own row and col-md-12 column, closed
                // right after it.
                content.OpenElement(491, "div");
                content.AddAttribute(492, "class", "row");
                content.OpenElement(493, "div");
                content.AddAttribute(494, "class", "col-md-12");
                content.OpenComponent<RadzenFieldset>(495);
                content.AddComponentParameter(496, "Text", "Schedules");
                content.AddAttribute(497, "ChildContent", (RenderFragment)(schedules =>
                {
                    schedules.OpenElement(498, "div");
                    schedules.AddAttribute(499, "style", "margin-top: 20px; padding-top: 10px");
                    schedules.AddAttribute(500, "class", "row");
                    schedules.OpenElement(501, "div");
                    schedules.AddAttribute(502, "class", "col-md-2 col-lg-2 col-xl-2");
                    schedules.OpenComponent<RadzenLabel>(503);
                    schedules.AddComponentParameter(504, "Style", "height: 24px; vertical-align: sub; width: 170px");
                    schedules.AddComponentParameter(505, "Text", "Block alarms on weekdays:");
                    schedules.CloseComponent();
                    schedules.CloseElement();
                    schedules.AddMarkupContent(506, "\n              ");
                    schedules.OpenElement(507, "div");
                    schedules.AddAttribute(508, "class", "col-md-10 col-lg-10 col-xl-10");
                    // TimeOnly with ShowTime shows only a time selector, and HH:mm displays
                    // 24-hour time with two-digit hours and minutes, so 7:05 pm reads 19:05. The
                    // bound type is still DateTime, not a time-of-day type.
                    schedules.OpenComponent<RadzenDatePicker<DateTime>>(509);
                    schedules.AddComponentParameter(510, "DateFormat", "HH:mm");
                    schedules.AddComponentParameter(511, "ShowTime", true);
                    schedules.AddComponentParameter(512, "Style", "width: 228px");
                    schedules.AddComponentParameter(513, "TimeOnly", true);
                    schedules.AddComponentParameter(514, "Name", "Datepicker0");
                    schedules.AddComponentParameter(515, "Value", WeekdayDisarmTime);
                    schedules.AddComponentParameter(516, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => WeekdayDisarmTime = value));
                    schedules.AddComponentParameter(517, "ValueExpression", (Expression<Func<DateTime>>)(() => WeekdayDisarmTime));
                    schedules.CloseComponent();
                    schedules.AddMarkupContent(518, "\n                ");
                    schedules.OpenComponent<RadzenLabel>(519);
                    schedules.AddComponentParameter(520, "Style", "margin-left: 5px; margin-right: 5px");
                    schedules.AddComponentParameter(521, "Text", "-");
                    schedules.CloseComponent();
                    schedules.AddMarkupContent(522, "\n                ");
                    // The "-" label separates the two pickers, which write WeekdayDisarmTime and
                    // WeekdayArmTime. A window such as 22:00 - 06:00 that crosses midnight is
                    // entered the same way, and its meaning depends on the code that reads the two
                    // fields.
                    schedules.OpenComponent<RadzenDatePicker<DateTime>>(523);
                    schedules.AddComponentParameter(524, "DateFormat", "HH:mm");
                    schedules.AddComponentParameter(525, "ShowTime", true);
                    schedules.AddComponentParameter(526, "Style", "width: 228px");
                    schedules.AddComponentParameter(527, "TimeOnly", true);
                    schedules.AddComponentParameter(528, "Name", "Datepicker1");
                    schedules.AddComponentParameter(529, "Value", WeekdayArmTime);
                    schedules.AddComponentParameter(530, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => WeekdayArmTime = value));
                    schedules.AddComponentParameter(531, "ValueExpression", (Expression<Func<DateTime>>)(() => WeekdayArmTime));
                    schedules.CloseComponent();
                    schedules.AddMarkupContent(532, "\n                ");
                    // The switch stores weekdaysDisarm separately from the two times, so turning
                    // it off leaves the chosen times in place for when it is turned on again.
                    schedules.OpenComponent<RadzenSwitch>(533);
                    schedules.AddComponentParameter(534, "Style", "margin-left: 5px; margin-right: ");
                    schedules.AddComponentParameter(535, "Name", "Switch0");
                    schedules.AddComponentParameter(536, "Value", weekdaysDisarm);
                    schedules.AddComponentParameter(537, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => weekdaysDisarm = value));
                    schedules.AddComponentParameter(538, "ValueExpression", (Expression<Func<bool>>)(() => weekdaysDisarm));
                    schedules.CloseComponent();
                    schedules.CloseElement();
                    schedules.CloseElement();
                    schedules.AddMarkupContent(539, "\n            ");

                    schedules.OpenElement(540, "div");
                    schedules.AddAttribute(541, "style", "padding-top: 10px");
                    schedules.AddAttribute(542, "class", "row");
                    schedules.OpenElement(543, "div");
                    schedules.AddAttribute(544, "class", "col-md-2 col-lg-2 col-xl-2");
                    schedules.OpenComponent<RadzenLabel>(545);
                    schedules.AddComponentParameter(546, "Style", "height: 24px; vertical-align: sub; width: 170px");
                    schedules.AddComponentParameter(547, "Text", "Block alarms on weekends:");
                    schedules.CloseComponent();
                    schedules.CloseElement();
                    schedules.AddMarkupContent(548, "\n              ");
                    schedules.OpenElement(549, "div");
                    schedules.AddAttribute(550, "class", "col-md-10 col-lg-10 col-xl-10");
                    // The weekend row repeats the weekday layout with WeekendDisarmTime,
                    // WeekendArmTime and weekendsDisarm. Edits to one row never touch the other's
                    // fields.
                    schedules.OpenComponent<RadzenDatePicker<DateTime>>(551);
                    schedules.AddComponentParameter(552, "DateFormat", "HH:mm");
                    schedules.AddComponentParameter(553, "ShowTime", true);
                    schedules.AddComponentParameter(554, "Style", "width: 228px");
                    schedules.AddComponentParameter(555, "TimeOnly", true);
                    schedules.AddComponentParameter(556, "Name", "Datepicker2");
                    schedules.AddComponentParameter(557, "Value", WeekendDisarmTime);
                    schedules.AddComponentParameter(558, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => WeekendDisarmTime = value));
                    schedules.AddComponentParameter(559, "ValueExpression", (Expression<Func<DateTime>>)(() => WeekendDisarmTime));
                    schedules.CloseComponent();
                    schedules.AddMarkupContent(560, "\n                ");
                    schedules.OpenComponent<RadzenLabel>(561);
                    schedules.AddComponentParameter(562, "Style", "margin-left: 5px; margin-right: 5px");
                    schedules.AddComponentParameter(563, "Text", "-");
                    schedules.CloseComponent();
                    schedules.AddMarkupContent(564, "\n                ");
                    schedules.OpenComponent<RadzenDatePicker<DateTime>>(565);
                    schedules.AddComponentParameter(566, "DateFormat", "HH:mm");
                    schedules.AddComponentParameter(567, "ShowTime", true);
                    schedules.AddComponentParameter(568, "Style", "width: 228px");
                    schedules.AddComponentParameter(569, "TimeOnly", true);
                    schedules.AddComponentParameter(570, "Name", "Datepicker3");
                    schedules.AddComponentParameter(571, "Value", WeekendArmTime);
                    schedules.AddComponentParameter(572, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => WeekendArmTime = value));
                    schedules.AddComponentParameter(573, "ValueExpression", (Expression<Func<DateTime>>)(() => WeekendArmTime));
                    schedules.CloseComponent();
                    schedules.AddMarkupContent(574, "\n                ");
                    schedules.OpenComponent<RadzenSwitch>(575);
                    schedules.AddComponentParameter(576, "Style", "margin-left: 5px; margin-right: ");
                    schedules.AddComponentParameter(577, "Name", "Switch1");
                    schedules.AddComponentParameter(578, "Value", weekendsDisarm);
                    schedules.AddComponentParameter(579, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => weekendsDisarm = value));
                    schedules.AddComponentParameter(580, "ValueExpression", (Expression<Func<bool>>)(() => weekendsDisarm));
                    schedules.CloseComponent();
                    schedules.CloseElement();
                    schedules.CloseElement();
                    schedules.AddMarkupContent(581, "\n            ");

                    schedules.OpenElement(582, "div");
                    schedules.AddAttribute(583, "style", "margin-top: 5px");
                    schedules.AddAttribute(584, "class", "row");
                    schedules.OpenElement(585, "div");
                    schedules.AddAttribute(586, "class", "col-md-2");
                    schedules.OpenComponent<RadzenLabel>(587);
                    schedules.AddComponentParameter(588, "Text", "Additional weekend days:");
                    schedules.CloseComponent();
                    schedules.CloseElement();
                    schedules.AddMarkupContent(589, "\n              ");
                    schedules.OpenElement(590, "div");
                    schedules.AddAttribute(591, "class", "col-md-10");
                    // Without TimeOnly, the yyyy-MM-dd format shows a date as four-digit year,
                    // two-digit month and two-digit day. Picking a date only sets
                    // WeekendOverrideDay. The list below changes only when a button handler
                    // changes weekendOverrideDays.
                    schedules.OpenComponent<RadzenDatePicker<DateTime>>(592);
                    schedules.AddComponentParameter(593, "DateFormat", "yyyy-MM-dd");
                    schedules.AddComponentParameter(594, "Style", "margin-left: ; width: 470px");
                    schedules.AddComponentParameter(595, "Name", "Datepicker4");
                    schedules.AddComponentParameter(596, "Value", WeekendOverrideDay);
                    schedules.AddComponentParameter(597, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => WeekendOverrideDay = value));
                    schedules.AddComponentParameter(598, "ValueExpression", (Expression<Func<DateTime>>)(() => WeekendOverrideDay));
                    schedules.CloseComponent();
                    schedules.AddMarkupContent(599, "\n                ");
                    schedules.OpenComponent<RadzenButton>(600);
                    schedules.AddComponentParameter(601, "Style", "margin-left: 5px; width: 120px");
                    schedules.AddComponentParameter(602, "Text", "Add date");
                    // Add date calls Button3Click.
                    schedules.AddComponentParameter(603, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button3Click));
                    schedules.CloseComponent();
                    schedules.CloseElement();
                    schedules.CloseElement();
                    schedules.AddMarkupContent(604, "\n            ");

                    schedules.OpenElement(605, "div");
                    schedules.AddAttribute(606, "style", "margin-top: 5px");
                    schedules.AddAttribute(607, "class", "row");
                    schedules.AddMarkupContent(608, "<div class=\"col-md-2\"></div>\n              ");
                    schedules.OpenElement(609, "div");
                    schedules.AddAttribute(610, "class", "col-md-10");
                    // A single-selection list of the strings in weekendOverrideDays.
                    // WeekendOverrideDayTimeSelected holds the text of the highlighted entry,
                    // which is the value the Remove date handler, Button4Click, has to work from.
                    schedules.OpenComponent<RadzenListBox<string>>(611);
                    schedules.AddComponentParameter(612, "Data", weekendOverrideDays);
                    schedules.AddComponentParameter(613, "Style", "height: 154px; width: 470px");
                    schedules.AddComponentParameter(614, "Name", "Listbox0");
                    schedules.AddComponentParameter(615, "Value", WeekendOverrideDayTimeSelected);
                    schedules.AddComponentParameter(616, "ValueChanged", EventCallback.Factory.Create<string>(this, value => WeekendOverrideDayTimeSelected = value));
                    schedules.AddComponentParameter(617, "ValueExpression", (Expression<Func<string>>)(() => WeekendOverrideDayTimeSelected));
                    schedules.CloseComponent();
                    schedules.AddMarkupContent(618, "\n                ");
                    schedules.OpenComponent<RadzenButton>(619);
                    // ButtonStyle.Warning only colours the remove button differently from the add
                    // button.
                    schedules.AddComponentParameter(620, "ButtonStyle", ButtonStyle.Warning);
                    schedules.AddComponentParameter(621, "Style", "margin-left: 5px; vertical-align: bottom; width: 120px");
                    schedules.AddComponentParameter(622, "Text", "Remove date");
                    schedules.AddComponentParameter(623, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button4Click));
                    schedules.CloseComponent();
                    schedules.CloseElement();
                    schedules.CloseElement();
                }));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(624, "\n    ");

                content.OpenElement(625, "div");
                content.AddAttribute(626, "class", "row");
                content.OpenElement(627, "div");
                content.AddAttribute(628, "class", "col-md-12");
                content.OpenComponent<RadzenButton>(629);
                content.AddComponentParameter(630, "Icon", "save");
                content.AddComponentParameter(631, "Style", "margin-top: 5px; width: 136px");
                content.AddComponentParameter(632, "Text", "Save");
                // Save and Cancel have independent visibility flags, btnSaveVisible and
                // btnCancelVisible, so either one can be hidden while the other stays.
                content.AddComponentParameter(633, "Visible", btnSaveVisible);
                content.AddComponentParameter(634, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnSaveClick));
                content.CloseComponent();
                content.AddMarkupContent(635, "\n        ");
                content.OpenComponent<RadzenButton>(636);
                content.AddComponentParameter(637, "Icon", "cancel");
                content.AddComponentParameter(638, "Style", "margin-left: 5px; vertical-align: bottom; width: 136px");
                content.AddComponentParameter(639, "Text", "Cancel");
                content.AddComponentParameter(640, "Visible", btnCancelVisible);
                content.AddComponentParameter(641, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnCancelClick));
                content.CloseComponent();
                content.AddMarkupContent(642, "\n        ");
                content.OpenComponent<RadzenLabel>(643);
                content.AddComponentParameter(644, "Style", "margin-left: 5px");
                // licenseinfo is coalesced to an empty string, so the label receives text even
                // before that field is set.
                content.AddComponentParameter(645, "Text", licenseinfo ?? "");
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
            }));
            // Closes RadzenContent. Each Open call in this method has a matching Close in nested
            // order, and an unbalanced pair would misplace every frame after it or make the
            // builder throw.
            builder.CloseComponent();
        }
    }
}
