#pragma warning disable 1591

namespace WaveAlarmTransmitter.Pages
{
  using global::Microsoft.AspNetCore.Components;
  using global::Microsoft.AspNetCore.Components.Rendering;
  using global::Microsoft.AspNetCore.Components.Routing;
  using global::Microsoft.AspNetCore.Components.Web;
  using global::Radzen;
  using global::Radzen.Blazor;
  using global::System;
  using global::System.Collections.Generic;
  using global::System.Linq;
  using global::System.Linq.Expressions;
  using WaveAlarmTransmitter.Shared;

  /// <summary>
  /// The page is reachable at /sia-settings and renders inside MainLayout. Fields, flags and
  /// handlers used below come from SiaSettingsComponent.
  /// </summary>
  [Route("/sia-settings")]
  [Layout(typeof(MainLayout))]
  public class SiaSettings : SiaSettingsComponent
  {
    /// <summary>
    /// Builds the whole settings page in one pass: account picker, transmission fields, VMS
    /// connection, schedules and the save bar. Each sequence number passed to the builder
    /// identifies a fixed position in this method, not a running counter. The renderer diffs frames
    /// by these numbers between renders, so each must stay constant and unique within its builder.
    /// Reusing or shuffling a number makes the diff treat different elements as the same one, which
    /// can leave stale values or event handlers on the wrong control.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      // PageTitle writes nothing where it sits. Its child content is moved into the document title
      // through a HeadOutlet rendered elsewhere in the app, so the browser tab text depends on
      // that outlet being present.
      builder.OpenComponent<PageTitle>(0);
      // PageTitle takes its text as child content, so the title is passed as a nested fragment.
      // That fragment writes into its own builder but still draws from the same number space here.
      builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "SIA Settings")));
      // Closes PageTitle. Every OpenComponent and OpenElement in this method is matched by a Close
      // in reverse order. The frames form a tree through this nesting alone, so one missing or
      // extra Close moves every later frame under the wrong parent.
      builder.CloseComponent();
      // Markup frames like this one carry the whitespace that sat between tags in the page
      // template. They are emitted as raw HTML text, so they change only the spacing between
      // inline elements and never bindings or events.
      builder.AddMarkupContent(3, "\r\n");
      // RadzenContent wraps the whole visible page and is closed by the final statement of the
      // method, after its ChildContent fragment is attached. The outer builder therefore ends up
      // holding just PageTitle, one whitespace frame and this component.
      builder.OpenComponent<RadzenContent>(4);
      // Container is passed as the plain string main. Like every literal parameter here, it is
      // re-sent unchanged on each render, so the diff finds nothing to update for it.
      builder.AddComponentParameter(5, "Container", "main");
      // All visible content sits inside this one fragment. Everything below is rebuilt whenever
      // the component re-renders, for example after any EventCallback created with `this`
      // finishes.
      builder.AddAttribute(6, "ChildContent", (RenderFragment)(main =>
      {
        // The H1 heading is the on-page title and is separate from PageTitle above, which sets
        // only the browser title. Renaming the page means changing both literals.
        main.OpenComponent<RadzenHeading>(7);
        main.AddComponentParameter(8, "Size", "H1");
        main.AddComponentParameter(9, "Text", "SIA Settings");
        main.CloseComponent();
        main.AddMarkupContent(10, "\n    ");

        // Layout throughout uses grid classes. A row div holds col-* divs, and the number in each
        // class, out of twelve, sets that column's share of the width from the named breakpoint
        // up. For example, col-md-12 is a full-width column from medium screens on. The
        // padding-bottom on this row spaces the splitter rule from the account row.
        main.OpenElement(11, "div");
        main.AddAttribute(12, "style", "padding-bottom: 11px");
        main.AddAttribute(13, "class", "row");
        main.OpenElement(14, "div");
        main.AddAttribute(15, "class", "col-md-12");
        // The splitter is styled to 1px height with a border, so it serves only as a horizontal
        // rule under the heading.
        main.OpenComponent<RadzenSplitter>(16);
        main.AddComponentParameter(17, "Style", "border: 1px solid #88989b; height: 1px");
        main.CloseComponent();
        main.CloseElement();
        // Closes the column and then the row that hold the splitter, in that order.
        main.CloseElement();
        main.AddMarkupContent(18, "\n    ");

        // The account row nests a second row inside a full-width column. On extra-large screens
        // the label column (col-xl-2) and the control column (col-xl-10) add up to twelve, so the
        // label, the dropdown and both account buttons share one line.
        main.OpenElement(19, "div");
        main.AddAttribute(20, "class", "row");
        main.OpenElement(21, "div");
        main.AddAttribute(22, "class", "col-md-12");
        main.OpenElement(23, "div");
        main.AddAttribute(24, "class", "row");
        main.OpenElement(25, "div");
        main.AddAttribute(26, "class", "col-md-12 col-xl-2");
        main.AddAttribute(27, "style", "margin-top: 5px; text-align: left");
        main.OpenComponent<RadzenLabel>(28);
        // Fixed pixel widths on labels such as this one keep the label text on one line and keep
        // the inputs beside them in line with each other. The same width value recurs on several
        // labels further down.
        main.AddComponentParameter(29, "Style", "margin-left: 20px; margin-top: 10px; width: 131.65625px");
        main.AddComponentParameter(30, "Text", "Select Account:");
        main.CloseComponent();
        main.CloseElement();
        main.AddMarkupContent(31, "\n          ");
        main.OpenElement(32, "div");
        main.AddAttribute(33, "class", "col-xl-10 col-lg-10 col-md-10");
        main.AddAttribute(34, "style", "padding-top: 5px; text-align: left; vertical-align: baseline");
        // RadzenDropDown<string> makes Value and ValueChanged string-typed. No TextProperty or
        // ValueProperty is given, so each item in alarmTransmissionList is itself shown and
        // becomes the selected value. That fits the string binding only when the items are
        // strings.
        main.OpenComponent<RadzenDropDown<string>>(35);
        // Account choices come from alarmTransmissionList. When the list is empty or null, the
        // dropdown shows the placeholder instead of a selection.
        main.AddComponentParameter(36, "Data", alarmTransmissionList);
        main.AddComponentParameter(37, "Placeholder", "No account exists...");
        main.AddComponentParameter(38, "Style", "margin-left: 17px; margin-top: 0px; width: 456px");
        // Name sets the rendered input's name, which validators and forms can refer to. It plays
        // no part in the binding, which runs only through Value, ValueChanged and ValueExpression.
        main.AddComponentParameter(39, "Name", "DropdownAccount");
        // Change is wired separately from ValueChanged. The ValueChanged lambda only stores the
        // new value, while DropdownAccountChange does the work of switching accounts.
        main.AddComponentParameter(40, "Change", EventCallback.Factory.Create<object>(this, DropdownAccountChange));
        // dropdownAccount is the selected account. While it holds no value matching an item, the
        // dropdown shows its placeholder text, so the first render shows whatever the base class
        // put in this field beforehand.
        main.AddComponentParameter(41, "Value", dropdownAccount);
        // Value, ValueChanged and ValueExpression together form a two-way binding. Value pushes
        // the field out, ValueChanged writes the user's choice back, and ValueExpression names the
        // field for validation. The same three-part pattern repeats for every input below and must
        // stay in step: dropping ValueChanged makes the control revert on the next render.
        main.AddComponentParameter(42, "ValueChanged", EventCallback.Factory.Create<string>(this, value => dropdownAccount = value));
        main.AddComponentParameter(43, "ValueExpression", (Expression<Func<string>>)(() => dropdownAccount));
        main.CloseComponent();
        main.AddMarkupContent(44, "\n            ");
        // New account is an Info-style button, and ButtonStyle sets only its colour. Its hover and
        // click go to two separate handlers, so whatever a click does is found in
        // BtnCreateNewAccountClick alone.
        main.OpenComponent<RadzenButton>(45);
        main.AddComponentParameter(46, "ButtonStyle", ButtonStyle.Info);
        main.AddComponentParameter(47, "Style", "left: 5px; margin-left: 5px; margin-top: 0px; padding-top: ; position: static; vertical-align: top; width: 140px");
        main.AddComponentParameter(48, "Text", "New account");
        // Only this button's visibility is driven by a flag; Delete account is always rendered.
        main.AddComponentParameter(49, "Visible", btnNewVisible);
        // MouseEnter hands over an ElementReference for the rendered button. The handler can use
        // it to place something, such as a tooltip, against this particular element instead of a
        // fixed position.
        main.AddComponentParameter(50, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, BtnCreateNewAccountMouseEnter));
        // Callbacks built with `this` as the receiver make the page re-render after the handler
        // completes, so field changes made inside the handler show up without an explicit refresh.
        main.AddComponentParameter(51, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnCreateNewAccountClick));
        main.CloseComponent();
        main.AddMarkupContent(52, "\n            ");
        // Delete account passes only MouseEventArgs. BtnDeleteAccountClick therefore gets no
        // account argument and has to work from the page's fields, such as dropdownAccount, as
        // they stand at click time.
        main.OpenComponent<RadzenButton>(53);
        main.AddComponentParameter(54, "ButtonStyle", ButtonStyle.Danger);
        main.AddComponentParameter(55, "Style", "margin-left: 7px; margin-top: 0px; vertical-align: top; width: 140px");
        main.AddComponentParameter(56, "Text", "Delete account");
        main.AddComponentParameter(57, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnDeleteAccountClick));
        main.CloseComponent();
        // These four closes end the control column, the inner row, the full-width column and the
        // outer account row, in reverse order of opening.
        main.CloseElement();
        main.CloseElement();
        main.CloseElement();
        main.CloseElement();
        main.AddMarkupContent(58, "\n    ");

        // The transmission section sits in a row of fixed height 624.5px that holds a fieldset of
        // fixed height 620px. The section's vertical space is set by these two numbers, not by how
        // many field rows it contains.
        main.OpenElement(59, "div");
        main.AddAttribute(60, "style", "height: 624.5px");
        main.AddAttribute(61, "class", "row");
        main.OpenElement(62, "div");
        main.AddAttribute(63, "class", "col-md-12");
        // Each RadzenFieldset draws a bordered group. Its legend comes from Text and its body from
        // a ChildContent fragment. The fragment lambda receives its own builder, here named
        // fields, and every frame inside must go through it. By the time the fieldset runs the
        // lambda, the outer builder is no longer the one being built.
        main.OpenComponent<RadzenFieldset>(64);
        // The empty `width:` declaration is not valid CSS, so the browser drops it and the
        // fieldset keeps its default width. The same applies to the other empty declarations such
        // as `padding-left: ;`.
        main.AddComponentParameter(65, "Style", "height: 620px; margin-left: 0px; width: ");
        main.AddComponentParameter(66, "Text", "Transmission settings");
        main.AddAttribute(67, "ChildContent", (RenderFragment)(fields =>
        {
          // Every field row below repeats one shape: a row div, a label column, then an input
          // column that holds the input and, for most fields, a help icon. A copied row needs new
          // sequence numbers for every frame in the copy.
          fields.OpenElement(68, "div");
          fields.AddAttribute(69, "class", "row");
          fields.OpenElement(70, "div");
          fields.AddAttribute(71, "class", "col-xl-2 col-md-2");
          fields.AddAttribute(72, "style", "top: 7px; vertical-align: baseline");
          fields.OpenComponent<RadzenLabel>(73);
          fields.AddComponentParameter(74, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
          fields.AddComponentParameter(75, "Text", "Account name:");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(76, "\n              ");
          fields.OpenElement(77, "div");
          fields.AddAttribute(78, "class", "col-md-8 col-lg-8 col-xl-8");
          fields.AddAttribute(79, "style", "padding-top: 5px; text-align: left");
          fields.OpenComponent<RadzenTextBox>(80);
          // Account name and SIA account number both read txbAccountNumberReadonly, so they always
          // lock and unlock together.
          fields.AddComponentParameter(81, "ReadOnly", txbAccountNumberReadonly);
          fields.AddComponentParameter(82, "Style", "padding-left: ; width: 456px");
          fields.AddComponentParameter(83, "Name", "TxbAccountNumber");
          // Value sends txbAccountNameValue out on each render. A handler that loads another
          // account changes this box only by assigning the field before the page re-renders.
          fields.AddComponentParameter(84, "Value", txbAccountNameValue);
          fields.AddComponentParameter(85, "ValueChanged", EventCallback.Factory.Create<string>(this, value => txbAccountNameValue = value));
          fields.AddComponentParameter(86, "ValueExpression", (Expression<Func<string>>)(() => txbAccountNameValue));
          fields.CloseComponent();
          fields.AddMarkupContent(87, "\n                ");
          // help_outline names the glyph shown. The icon carries a MouseEnter callback but no
          // Click, so hovering is the only way to trigger its handler.
          fields.OpenComponent<RadzenIcon>(88);
          fields.AddComponentParameter(89, "Icon", "help_outline");
          fields.AddComponentParameter(90, "Style", "padding-left: 5px; vertical-align: middle");
          // Each help icon has its own MouseEnter handler, so every field's hint is chosen by
          // which handler is wired here, not by position. Swapping handler names swaps the hints.
          fields.AddComponentParameter(91, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon1MouseEnter));
          fields.CloseComponent();
          fields.CloseElement();
          // Closes the input column and then the row. The help icon added just before is still
          // inside the input column, so it sits next to the text box and not in a column of its
          // own.
          fields.CloseElement();
          fields.AddMarkupContent(92, "\n            ");

          fields.OpenElement(93, "div");
          fields.AddAttribute(94, "class", "row");
          fields.OpenElement(95, "div");
          fields.AddAttribute(96, "class", "col-xl-2 col-md-2");
          fields.AddAttribute(97, "style", "top: 7px; vertical-align: baseline");
          fields.OpenComponent<RadzenLabel>(98);
          fields.AddComponentParameter(99, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
          fields.AddComponentParameter(100, "Text", "SIA account number:");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(101, "\n              ");
          fields.OpenElement(102, "div");
          fields.AddAttribute(103, "class", "col-md-8 col-lg-8 col-xl-8");
          fields.AddAttribute(104, "style", "padding-top: 5px; text-align: left");
          // The SIA account number is free text, as the name is. No length, pattern or digit rule
          // is set on the box, so any such rule has to be applied by the code that reads
          // txbAccountNumberValue.
          fields.OpenComponent<RadzenTextBox>(105);
          fields.AddComponentParameter(106, "ReadOnly", txbAccountNumberReadonly);
          fields.AddComponentParameter(107, "Style", "padding-left: ; width: 456px");
          fields.AddComponentParameter(108, "Name", "Textbox0");
          fields.AddComponentParameter(109, "Value", txbAccountNumberValue);
          fields.AddComponentParameter(110, "ValueChanged", EventCallback.Factory.Create<string>(this, value => txbAccountNumberValue = value));
          fields.AddComponentParameter(111, "ValueExpression", (Expression<Func<string>>)(() => txbAccountNumberValue));
          fields.CloseComponent();
          fields.AddMarkupContent(112, "\n                ");
          fields.OpenComponent<RadzenIcon>(113);
          fields.AddComponentParameter(114, "Icon", "help_outline");
          fields.AddComponentParameter(115, "Style", "padding-left: 5px; vertical-align: middle");
          // Icon4MouseEnter serves this row, while Icon1MouseEnter serves the name row above. The
          // digits in the handler names do not follow the order of the rows on the page, so the
          // wiring has to be read rather than counted.
          fields.AddComponentParameter(116, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon4MouseEnter));
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
          fields.AddMarkupContent(117, "\n            ");

          // From this row on, the IP, key and port rows use col-xl-2 for the input column instead
          // of the col-xl-8 used above. The text boxes keep the same 456px inline width.
          fields.OpenElement(118, "div");
          fields.AddAttribute(119, "class", "row");
          fields.OpenElement(120, "div");
          fields.AddAttribute(121, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(122, "style", "top: 7px");
          fields.OpenComponent<RadzenLabel>(123);
          fields.AddComponentParameter(124, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          fields.AddComponentParameter(125, "Text", "Primary IP:");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(126, "\n              ");
          fields.OpenElement(127, "div");
          fields.AddAttribute(128, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(129, "style", "padding-top: 5px; text-align: left");
          // A text box whose read-only flag is set still shows its value and still updates when
          // the field changes on a re-render. Only typing into it is blocked.
          fields.OpenComponent<RadzenTextBox>(130);
          // Primary IP, secondary IP, encryption key and port each have their own read-only flag,
          // so they can be locked independently of the account fields.
          fields.AddComponentParameter(131, "ReadOnly", txbPrimaryIPReadonly);
          fields.AddComponentParameter(132, "Style", "padding-left: ; width: 456px");
          fields.AddComponentParameter(133, "Name", "TxbPrimaryIPq");
          fields.AddComponentParameter(134, "Value", txbPrimaryIPValue);
          fields.AddComponentParameter(135, "ValueChanged", EventCallback.Factory.Create<string>(this, value => txbPrimaryIPValue = value));
          fields.AddComponentParameter(136, "ValueExpression", (Expression<Func<string>>)(() => txbPrimaryIPValue));
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
          fields.AddMarkupContent(137, "\n            ");

          fields.OpenElement(138, "div");
          fields.AddAttribute(139, "class", "row");
          fields.OpenElement(140, "div");
          fields.AddAttribute(141, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(142, "style", "top: 7px");
          fields.OpenComponent<RadzenLabel>(143);
          fields.AddComponentParameter(144, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          fields.AddComponentParameter(145, "Text", "Secondary IP:");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(146, "\n              ");
          fields.OpenElement(147, "div");
          fields.AddAttribute(148, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(149, "style", "padding-top: 5px; text-align: left");
          fields.OpenComponent<RadzenTextBox>(150);
          fields.AddComponentParameter(151, "ReadOnly", txbSecondaryIPReadonly);
          fields.AddComponentParameter(152, "Style", "padding-left: ; width: 456px");
          fields.AddComponentParameter(153, "Name", "TxbSecondaryIP");
          fields.AddComponentParameter(154, "Value", txbSecondaryIPValue);
          fields.AddComponentParameter(155, "ValueChanged", EventCallback.Factory.Create<string>(this, value => txbSecondaryIPValue = value));
          fields.AddComponentParameter(156, "ValueExpression", (Expression<Func<string>>)(() => txbSecondaryIPValue));
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
          fields.AddMarkupContent(157, "\n            ");

          fields.OpenElement(158, "div");
          fields.AddAttribute(159, "class", "row");
          fields.OpenElement(160, "div");
          fields.AddAttribute(161, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(162, "style", "top: 7px");
          fields.OpenComponent<RadzenLabel>(163);
          fields.AddComponentParameter(164, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          fields.AddComponentParameter(165, "Text", "Encryption key:");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(166, "\n              ");
          fields.OpenElement(167, "div");
          fields.AddAttribute(168, "class", "col-lg-8 col-md-7 col-xl-8");
          fields.AddAttribute(169, "style", "padding-top: 5px; text-align: left");
          // The encryption key uses a plain RadzenTextBox, not RadzenPassword as the VMS password
          // does, so the key is displayed exactly as typed.
          fields.OpenComponent<RadzenTextBox>(170);
          fields.AddComponentParameter(171, "ReadOnly", txbEncryptionReadonly);
          fields.AddComponentParameter(172, "Style", "padding-left: ; width: 456px");
          fields.AddComponentParameter(173, "Name", "TxbEncryption");
          fields.AddComponentParameter(174, "Value", txbEncryptionValue);
          fields.AddComponentParameter(175, "ValueChanged", EventCallback.Factory.Create<string>(this, value => txbEncryptionValue = value));
          fields.AddComponentParameter(176, "ValueExpression", (Expression<Func<string>>)(() => txbEncryptionValue));
          fields.CloseComponent();
          fields.AddMarkupContent(177, "\n                ");
          fields.OpenComponent<RadzenIcon>(178);
          fields.AddComponentParameter(179, "Icon", "help_outline");
          fields.AddComponentParameter(180, "Style", "padding-left: 5px; vertical-align: middle");
          fields.AddComponentParameter(181, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon0MouseEnter));
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
          fields.AddMarkupContent(182, "\n            ");

          fields.OpenElement(183, "div");
          fields.AddAttribute(184, "class", "row");
          fields.OpenElement(185, "div");
          fields.AddAttribute(186, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(187, "style", "top: 7px");
          fields.OpenComponent<RadzenLabel>(188);
          fields.AddComponentParameter(189, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          fields.AddComponentParameter(190, "Text", "SIA port:");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(191, "\n              ");
          fields.OpenElement(192, "div");
          fields.AddAttribute(193, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(194, "style", "padding-top: 5px; text-align: left");
          fields.OpenComponent<RadzenTextBox>(195);
          // The port is bound as a string, not a number. The text box does no range or digit
          // checking, so any parsing or validation has to happen wherever txbPortValue is read.
          fields.AddComponentParameter(196, "ReadOnly", txbPortReadonly);
          fields.AddComponentParameter(197, "Style", "padding-left: ; width: 456px");
          fields.AddComponentParameter(198, "Name", "TxbPort");
          fields.AddComponentParameter(199, "Value", txbPortValue);
          fields.AddComponentParameter(200, "ValueChanged", EventCallback.Factory.Create<string>(this, value => txbPortValue = value));
          fields.AddComponentParameter(201, "ValueExpression", (Expression<Func<string>>)(() => txbPortValue));
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
          fields.AddMarkupContent(202, "\n            ");

          // Link type, short link, user group, polling time, alternative polling and link
          // expiration follow. Of these, only polling time has a read-only flag, so the others
          // stay editable even while the connection fields above are locked.
          fields.OpenElement(203, "div");
          fields.AddAttribute(204, "class", "row");
          fields.OpenElement(205, "div");
          fields.AddAttribute(206, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(207, "style", "top: 7px");
          fields.OpenComponent<RadzenLabel>(208);
          fields.AddComponentParameter(209, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          fields.AddComponentParameter(210, "Text", "Link type:");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(211, "\n              ");
          fields.OpenElement(212, "div");
          fields.AddAttribute(213, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(214, "style", "padding-top: 5px; text-align: left");
          fields.OpenComponent<RadzenDropDown<string>>(215);
          // dropdownLinkType is the item list and dropdownLinkTypeValue is the selection. Both are
          // plain strings, so the bound value equals the displayed text.
          fields.AddComponentParameter(216, "Data", dropdownLinkType);
          fields.AddComponentParameter(217, "Style", "width: 456px");
          fields.AddComponentParameter(218, "Name", "DropdownLinkType");
          fields.AddComponentParameter(219, "Value", dropdownLinkTypeValue);
          // The link type dropdown has no Change handler, and neither has the user group dropdown
          // below. Picking a value there only assigns the bound field and re-renders the page, and
          // no base-class handler runs.
          fields.AddComponentParameter(220, "ValueChanged", EventCallback.Factory.Create<string>(this, value => dropdownLinkTypeValue = value));
          fields.AddComponentParameter(221, "ValueExpression", (Expression<Func<string>>)(() => dropdownLinkTypeValue));
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
          fields.AddMarkupContent(222, "\n            ");

          fields.OpenElement(223, "div");
          fields.AddAttribute(224, "style", "padding-bottom: 7px; padding-top: 5px");
          fields.AddAttribute(225, "class", "row");
          fields.OpenElement(226, "div");
          fields.AddAttribute(227, "class", "col-md-2 col-lg-2 col-xl-2");
          fields.OpenComponent<RadzenLabel>(228);
          fields.AddComponentParameter(229, "Text", "Short link:");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(230, "\n              ");
          fields.OpenElement(231, "div");
          fields.AddAttribute(232, "class", "col-md-10 col-lg-10 col-xl-10");
          // RadzenCheckBox<bool> makes the value a plain two-state bool, so checkboxShortLink can
          // hold only true or false and never an unset state.
          fields.OpenComponent<RadzenCheckBox<bool>>(233);
          fields.AddComponentParameter(234, "Name", "Checkbox0");
          // The check box has a Change handler in addition to the binding, so toggling it runs
          // Checkbox0Change as well as storing checkboxShortLink.
          fields.AddComponentParameter(235, "Change", EventCallback.Factory.Create<bool>(this, Checkbox0Change));
          fields.AddComponentParameter(236, "Value", checkboxShortLink);
          fields.AddComponentParameter(237, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => checkboxShortLink = value));
          fields.AddComponentParameter(238, "ValueExpression", (Expression<Func<bool>>)(() => checkboxShortLink));
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
          fields.AddMarkupContent(239, "\n            ");

          fields.OpenElement(240, "div");
          fields.AddAttribute(241, "class", "row");
          fields.OpenElement(242, "div");
          fields.AddAttribute(243, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(244, "style", "top: 7px");
          fields.OpenComponent<RadzenLabel>(245);
          fields.AddComponentParameter(246, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          fields.AddComponentParameter(247, "Text", "User group:");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(248, "\n              ");
          fields.OpenElement(249, "div");
          fields.AddAttribute(250, "class", "col-md-8 col-lg-8 col-xl-8");
          fields.AddAttribute(251, "style", "padding-top: 5px; text-align: left");
          fields.OpenComponent<RadzenDropDown<string>>(252);
          // The user group dropdown shows each item's "name" and stores its "id". TextProperty and
          // ValueProperty are looked up by property name at runtime, so renaming those properties
          // on the item type breaks the dropdown without any compile error.
          fields.AddComponentParameter(253, "Data", UserGroups);
          // Multiple is false, so the bound value is a single string and not a list.
          fields.AddComponentParameter(254, "Multiple", false);
          fields.AddComponentParameter(255, "Style", "width: 456px");
          fields.AddComponentParameter(256, "TextProperty", "name");
          fields.AddComponentParameter(257, "ValueProperty", "id");
          fields.AddComponentParameter(258, "Name", "DropdownUserGroup");
          // dropdownLinkUserGroup receives the chosen group's id, not its display name. Code
          // reading this field gets an id and must look it up in UserGroups to get the name.
          fields.AddComponentParameter(259, "Value", dropdownLinkUserGroup);
          fields.AddComponentParameter(260, "ValueChanged", EventCallback.Factory.Create<string>(this, value => dropdownLinkUserGroup = value));
          fields.AddComponentParameter(261, "ValueExpression", (Expression<Func<string>>)(() => dropdownLinkUserGroup));
          // Closes the user group dropdown. The help icon that follows stays in the same column,
          // so it sits on the dropdown's line.
          fields.CloseComponent();
          fields.AddMarkupContent(262, "\n                ");
          fields.OpenComponent<RadzenIcon>(263);
          fields.AddComponentParameter(264, "Icon", "help_outline");
          fields.AddComponentParameter(265, "Style", "padding-left: 5px; vertical-align: middle");
          fields.AddComponentParameter(266, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon5MouseEnter));
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
          fields.AddMarkupContent(267, "\n            ");

          fields.OpenElement(268, "div");
          fields.AddAttribute(269, "class", "row");
          fields.OpenElement(270, "div");
          fields.AddAttribute(271, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(272, "style", "top: 7px");
          fields.OpenComponent<RadzenLabel>(273);
          fields.AddComponentParameter(274, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          fields.AddComponentParameter(275, "Text", "Polling time (min):");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(276, "\n              ");
          fields.OpenElement(277, "div");
          fields.AddAttribute(278, "class", "col-md-8 col-lg-8 col-xl-8");
          fields.AddAttribute(279, "style", "padding-top: 5px; text-align: left");
          // RadzenNumeric<int> makes numericPollingTimeValue a whole number of minutes, so
          // fractions cannot be stored. No Max is set, so above the minimum the only limit on this
          // control is the range of int.
          fields.OpenComponent<RadzenNumeric<int>>(280);
          // Min 0 allows a polling time of zero minutes. The numeric box clamps typed values below
          // the minimum, but this does not constrain values assigned in code.
          fields.AddComponentParameter(281, "Min", (decimal?)0m);
          // numericPollingTimeReadonly can lock polling time on its own. The expiration box
          // further down has no ReadOnly parameter at all and can always be edited.
          fields.AddComponentParameter(282, "ReadOnly", numericPollingTimeReadonly);
          fields.AddComponentParameter(283, "Style", "width: 456px");
          fields.AddComponentParameter(284, "Name", "NumericPollingTime");
          fields.AddComponentParameter(285, "Value", numericPollingTimeValue);
          fields.AddComponentParameter(286, "ValueChanged", EventCallback.Factory.Create<int>(this, value => numericPollingTimeValue = value));
          fields.AddComponentParameter(287, "ValueExpression", (Expression<Func<int>>)(() => numericPollingTimeValue));
          fields.CloseComponent();
          fields.AddMarkupContent(288, "\n                ");
          fields.OpenComponent<RadzenIcon>(289);
          fields.AddComponentParameter(290, "Icon", "help_outline");
          fields.AddComponentParameter(291, "Style", "padding-left: 5px; vertical-align: middle");
          fields.AddComponentParameter(292, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon2MouseEnter));
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
          fields.AddMarkupContent(293, "\n            ");

          fields.OpenElement(294, "div");
          fields.AddAttribute(295, "class", "row");
          // Empty columns written as literal markup keep this row's check box aligned under the
          // inputs of the rows above. They carry no sequence numbers of their own beyond the
          // markup block.
          fields.AddMarkupContent(296, "<div class=\"col-md-2 col-xl-2 col-lg-2\"></div>\n              ");
          fields.OpenElement(297, "div");
          fields.AddAttribute(298, "class", "col-md-8 col-lg-8 col-xl-8");
          // Checkbox1 is bound to alternativeTXPolling and also calls Checkbox1Change, so a toggle
          // both stores the flag and passes the new bool to that handler.
          fields.OpenComponent<RadzenCheckBox<bool>>(299);
          fields.AddComponentParameter(300, "Style", "margin-left: 1px; margin-right: 5px");
          fields.AddComponentParameter(301, "Name", "Checkbox1");
          fields.AddComponentParameter(302, "Change", EventCallback.Factory.Create<bool>(this, Checkbox1Change));
          fields.AddComponentParameter(303, "Value", alternativeTXPolling);
          fields.AddComponentParameter(304, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => alternativeTXPolling = value));
          fields.AddComponentParameter(305, "ValueExpression", (Expression<Func<bool>>)(() => alternativeTXPolling));
          fields.CloseComponent();
          fields.AddMarkupContent(306, "\n                ");
          // This label has no Component parameter tying it to Checkbox1. It is plain text beside
          // the box, not a label that toggles it when clicked.
          fields.OpenComponent<RadzenLabel>(307);
          fields.AddComponentParameter(308, "Text", "Alternative polling (TX)");
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
          fields.AddMarkupContent(309, "\n            ");

          fields.OpenElement(310, "div");
          fields.AddAttribute(311, "class", "row");
          fields.OpenElement(312, "div");
          fields.AddAttribute(313, "class", "col-md-12 col-xl-2");
          fields.AddAttribute(314, "style", "top: 7px");
          fields.OpenComponent<RadzenLabel>(315);
          fields.AddComponentParameter(316, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: sub; width: 131.3303680419922px");
          fields.AddComponentParameter(317, "Text", "Link expiration time (hours):");
          fields.CloseComponent();
          fields.CloseElement();
          fields.AddMarkupContent(318, "\n              ");
          fields.OpenElement(319, "div");
          fields.AddAttribute(320, "class", "col-md-8 col-lg-8 col-xl-8");
          fields.AddAttribute(321, "style", "padding-top: 5px; text-align: left");
          fields.OpenComponent<RadzenNumeric<int>>(322);
          // Link expiration must be at least 1 hour in the UI, unlike polling time, which may be
          // 0.
          fields.AddComponentParameter(323, "Min", (decimal?)1m);
          fields.AddComponentParameter(324, "Style", "width: 456px");
          fields.AddComponentParameter(325, "Name", "NumericExpirationTime");
          fields.AddComponentParameter(326, "Value", linkExpiration);
          // linkExpiration holds whole hours as an int. As with polling time, no Max is set, so
          // large values are limited only by what int can hold.
          fields.AddComponentParameter(327, "ValueChanged", EventCallback.Factory.Create<int>(this, value => linkExpiration = value));
          fields.AddComponentParameter(328, "ValueExpression", (Expression<Func<int>>)(() => linkExpiration));
          fields.CloseComponent();
          fields.AddMarkupContent(329, "\n                ");
          fields.OpenComponent<RadzenIcon>(330);
          fields.AddComponentParameter(331, "Icon", "help_outline");
          fields.AddComponentParameter(332, "Style", "padding-left: 5px; vertical-align: middle");
          fields.AddComponentParameter(333, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon6MouseEnter));
          fields.CloseComponent();
          fields.CloseElement();
          fields.CloseElement();
        }));
        // Closes the transmission fieldset, then its column and its fixed-height row. The fragment
        // attached above is stored as a parameter here and runs only when the fieldset renders its
        // child content.
        main.CloseComponent();
        main.CloseElement();
        main.CloseElement();
        main.AddMarkupContent(334, "\n    ");

        // The VMS fieldset is added straight into the page body, without the row and column
        // wrappers that the transmission and schedule fieldsets have. Its width therefore follows
        // the content area rather than a grid column.
        main.OpenComponent<RadzenFieldset>(335);
        main.AddComponentParameter(336, "Text", "VMS Settings");
        main.AddAttribute(337, "ChildContent", (RenderFragment)(vms =>
        {
          vms.OpenElement(338, "div");
          vms.AddAttribute(339, "class", "row");
          vms.OpenElement(340, "div");
          vms.AddAttribute(341, "class", "col-xl-2 col-md-2 col-lg-2");
          vms.AddAttribute(342, "style", "top: 7px");
          vms.OpenComponent<RadzenLabel>(343);
          vms.AddComponentParameter(344, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          vms.AddComponentParameter(345, "Text", "Type:");
          vms.CloseComponent();
          vms.CloseElement();
          vms.AddMarkupContent(346, "\n          ");
          vms.OpenElement(347, "div");
          vms.AddAttribute(348, "class", "col-xl-10 col-lg-10 col-md-10");
          vms.AddAttribute(349, "style", "margin-bottom: 0px; margin-top: 0px; padding-top: 5px; text-align: left");
          // The connection type dropdown binds to waveConnectionType and calls Dropdown3Change.
          // The Host and System rows below take their whole style strings from fields, so any
          // change in how they look shows only after a handler sets those fields and the page
          // re-renders.
          vms.OpenComponent<RadzenDropDown<string>>(350);
          vms.AddComponentParameter(351, "AllowSelectAll", false);
          vms.AddComponentParameter(352, "Data", dropdownConnectionType);
          vms.AddComponentParameter(353, "Multiple", false);
          vms.AddComponentParameter(354, "Placeholder", "No type selected...");
          vms.AddComponentParameter(355, "SelectAllText", "Select all...");
          vms.AddComponentParameter(356, "Style", "width: 456px");
          vms.AddComponentParameter(357, "Name", "Dropdown3");
          vms.AddComponentParameter(358, "Change", EventCallback.Factory.Create<object>(this, Dropdown3Change));
          vms.AddComponentParameter(359, "Value", waveConnectionType);
          vms.AddComponentParameter(360, "ValueChanged", EventCallback.Factory.Create<string>(this, value => waveConnectionType = value));
          vms.AddComponentParameter(361, "ValueExpression", (Expression<Func<string>>)(() => waveConnectionType));
          vms.CloseComponent();
          vms.CloseElement();
          vms.CloseElement();
          vms.AddMarkupContent(362, "\n        ");

          vms.OpenElement(363, "div");
          vms.AddAttribute(364, "class", "row");
          // rowLocalConnectionStyle is applied as the whole style attribute. It presumably
          // switches the Host row on and off between connection types, so it must be a complete
          // CSS string.
          vms.AddAttribute(365, "style", rowLocalConnectionStyle);
          vms.OpenElement(366, "div");
          vms.AddAttribute(367, "class", "col-xl-2 col-md-2");
          vms.AddAttribute(368, "style", "top: 7px; vertical-align: baseline");
          vms.OpenComponent<RadzenLabel>(369);
          vms.AddComponentParameter(370, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
          vms.AddComponentParameter(371, "Text", "Host:");
          vms.CloseComponent();
          vms.CloseElement();
          vms.AddMarkupContent(372, "\n          ");
          vms.OpenElement(373, "div");
          vms.AddAttribute(374, "class", "col-md-8 col-xl-8");
          vms.AddAttribute(375, "style", "padding-top: 5px; text-align: left");
          // ReadOnly is the literal false here and on the User box, and the password box has no
          // ReadOnly parameter. Unlike the transmission fields, the VMS text fields cannot be
          // locked by any flag.
          vms.OpenComponent<RadzenTextBox>(376);
          vms.AddComponentParameter(377, "ReadOnly", false);
          vms.AddComponentParameter(378, "Style", "padding-left: ; width: 456px");
          vms.AddComponentParameter(379, "Name", "Textbox1");
          // Textbox1Change runs on the box's change event (typically on blur or Enter), not on
          // every keystroke.
          vms.AddComponentParameter(380, "Change", EventCallback.Factory.Create<string>(this, Textbox1Change));
          // Host is bound to SystemBind, the same field the System dropdown binds to further down.
          // Typing a host replaces the selected cloud system id and vice versa, so the two rows
          // are expected to be used one at a time.
          vms.AddComponentParameter(381, "Value", SystemBind);
          vms.AddComponentParameter(382, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SystemBind = value));
          vms.AddComponentParameter(383, "ValueExpression", (Expression<Func<string>>)(() => SystemBind));
          vms.CloseComponent();
          vms.CloseElement();
          vms.CloseElement();
          vms.AddMarkupContent(384, "\n        ");

          vms.OpenElement(385, "div");
          vms.AddAttribute(386, "class", "row");
          vms.OpenElement(387, "div");
          vms.AddAttribute(388, "class", "col-md-12 col-xl-2");
          vms.AddAttribute(389, "style", "top: 7px; vertical-align: baseline");
          vms.OpenComponent<RadzenLabel>(390);
          vms.AddComponentParameter(391, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
          vms.AddComponentParameter(392, "Text", "User:");
          vms.CloseComponent();
          vms.CloseElement();
          vms.AddMarkupContent(393, "\n          ");
          vms.OpenElement(394, "div");
          vms.AddAttribute(395, "class", "col-md-8 col-lg-8 col-xl-8");
          vms.AddAttribute(396, "style", "padding-top: 5px; text-align: left");
          vms.OpenComponent<RadzenTextBox>(397);
          vms.AddComponentParameter(398, "ReadOnly", false);
          vms.AddComponentParameter(399, "Style", "padding-left: ; width: 456px");
          vms.AddComponentParameter(400, "Name", "Textbox2");
          // Textbox2Change receives the entered user name when the box's change event fires. The
          // ValueChanged lambda below stores the same text in waveUserName.
          vms.AddComponentParameter(401, "Change", EventCallback.Factory.Create<string>(this, Textbox2Change));
          vms.AddComponentParameter(402, "Value", waveUserName);
          vms.AddComponentParameter(403, "ValueChanged", EventCallback.Factory.Create<string>(this, value => waveUserName = value));
          vms.AddComponentParameter(404, "ValueExpression", (Expression<Func<string>>)(() => waveUserName));
          vms.CloseComponent();
          vms.AddMarkupContent(405, "\n            ");
          vms.OpenComponent<RadzenIcon>(406);
          vms.AddComponentParameter(407, "Icon", "help_outline");
          vms.AddComponentParameter(408, "Style", "padding-left: 5px; vertical-align: middle");
          // Icon7MouseEnter is the only help hint in the VMS section. None of the VMS dropdowns,
          // the password box or the action buttons has an icon.
          vms.AddComponentParameter(409, "MouseEnter", EventCallback.Factory.Create<ElementReference>(this, Icon7MouseEnter));
          vms.CloseComponent();
          vms.CloseElement();
          vms.CloseElement();
          vms.AddMarkupContent(410, "\n        ");

          vms.OpenElement(411, "div");
          vms.AddAttribute(412, "class", "row");
          vms.OpenElement(413, "div");
          vms.AddAttribute(414, "class", "col-md-12 col-xl-2");
          vms.AddAttribute(415, "style", "top: 7px; vertical-align: baseline");
          vms.OpenComponent<RadzenLabel>(416);
          vms.AddComponentParameter(417, "Style", "height: 33px; padding-right: 10px; text-align: left; vertical-align: baseline; width: 132.65625px");
          vms.AddComponentParameter(418, "Text", "Password:");
          vms.CloseComponent();
          vms.CloseElement();
          vms.AddMarkupContent(419, "\n          ");
          vms.OpenElement(420, "div");
          vms.AddAttribute(421, "class", "col-md-8 col-lg-8 col-xl-8");
          vms.AddAttribute(422, "style", "padding-top: 5px; text-align: left");
          // RadzenPassword masks the input. wavePassword still holds the plain text in component
          // state and is sent back on each render as the Value.
          vms.OpenComponent<RadzenPassword>(423);
          vms.AddComponentParameter(424, "Style", "width: 456px");
          vms.AddComponentParameter(425, "Name", "Password0");
          // Password0Change receives the typed password as a string, the same value the binding
          // writes into wavePassword.
          vms.AddComponentParameter(426, "Change", EventCallback.Factory.Create<string>(this, Password0Change));
          vms.AddComponentParameter(427, "Value", wavePassword);
          vms.AddComponentParameter(428, "ValueChanged", EventCallback.Factory.Create<string>(this, value => wavePassword = value));
          vms.AddComponentParameter(429, "ValueExpression", (Expression<Func<string>>)(() => wavePassword));
          vms.CloseComponent();
          vms.CloseElement();
          vms.CloseElement();
          vms.AddMarkupContent(430, "\n        ");

          vms.OpenElement(431, "div");
          vms.AddAttribute(432, "class", "row");
          // rowCloudConnectionStyle is the counterpart of rowLocalConnectionStyle, applied to the
          // System row.
          vms.AddAttribute(433, "style", rowCloudConnectionStyle);
          vms.OpenElement(434, "div");
          vms.AddAttribute(435, "class", "col-xl-2 col-md-2 col-lg-2");
          vms.AddAttribute(436, "style", "top: 7px");
          vms.OpenComponent<RadzenLabel>(437);
          vms.AddComponentParameter(438, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          vms.AddComponentParameter(439, "Text", "System:");
          vms.CloseComponent();
          vms.CloseElement();
          vms.AddMarkupContent(440, "\n          ");
          vms.OpenElement(441, "div");
          vms.AddAttribute(442, "class", "col-xl-10 col-lg-10 col-md-10");
          vms.AddAttribute(443, "style", "margin-bottom: 0px; margin-top: 0px; padding-top: 5px; text-align: left");
          // The System dropdown is typed as string. The ids taken from CloudSystems through
          // ValueProperty are stored into the string-typed SystemBind.
          vms.OpenComponent<RadzenDropDown<string>>(444);
          vms.AddComponentParameter(445, "AllowSelectAll", false);
          // Cloud systems use "name" for display and "id" as the value. The id ends up in
          // SystemBind, shared with the Host text box.
          vms.AddComponentParameter(446, "Data", CloudSystems);
          vms.AddComponentParameter(447, "Multiple", false);
          vms.AddComponentParameter(448, "Placeholder", "No system selected...");
          vms.AddComponentParameter(449, "SelectAllText", "Select all...");
          vms.AddComponentParameter(450, "Style", "width: 456px");
          vms.AddComponentParameter(451, "TextProperty", "name");
          vms.AddComponentParameter(452, "ValueProperty", "id");
          vms.AddComponentParameter(453, "Name", "Dropdown4");
          // Dropdown4Change runs after a system is picked. Whatever it loads (servers, cameras)
          // depends on SystemBind already holding the new id.
          vms.AddComponentParameter(454, "Change", EventCallback.Factory.Create<object>(this, Dropdown4Change));
          vms.AddComponentParameter(455, "Value", SystemBind);
          vms.AddComponentParameter(456, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SystemBind = value));
          vms.AddComponentParameter(457, "ValueExpression", (Expression<Func<string>>)(() => SystemBind));
          vms.CloseComponent();
          vms.CloseElement();
          vms.CloseElement();
          vms.AddMarkupContent(458, "\n        ");

          vms.OpenElement(459, "div");
          vms.AddAttribute(460, "class", "row");
          vms.OpenElement(461, "div");
          vms.AddAttribute(462, "class", "col-xl-2 col-md-2 col-lg-2");
          vms.AddAttribute(463, "style", "top: 7px");
          vms.OpenComponent<RadzenLabel>(464);
          vms.AddComponentParameter(465, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          vms.AddComponentParameter(466, "Text", "Servers:");
          vms.CloseComponent();
          vms.CloseElement();
          vms.AddMarkupContent(467, "\n          ");
          vms.OpenElement(468, "div");
          vms.AddAttribute(469, "class", "col-xl-10 col-lg-10 col-md-10");
          vms.AddAttribute(470, "style", "margin-bottom: 0px; margin-top: 0px; padding-top: 5px; text-align: left");
          // Servers come from ServersInfo, and the chosen server's id is held in ServerBind as a
          // string. Nothing in this markup ties the list to SystemBind, so any link between the
          // chosen system and the offered servers lives in the handlers.
          vms.OpenComponent<RadzenDropDown<string>>(471);
          vms.AddComponentParameter(472, "AllowSelectAll", false);
          vms.AddComponentParameter(473, "Data", ServersInfo);
          vms.AddComponentParameter(474, "Multiple", false);
          vms.AddComponentParameter(475, "Placeholder", "No server selected...");
          vms.AddComponentParameter(476, "SelectAllText", "Select all...");
          vms.AddComponentParameter(477, "Style", "width: 456px");
          vms.AddComponentParameter(478, "TextProperty", "name");
          vms.AddComponentParameter(479, "ValueProperty", "id");
          vms.AddComponentParameter(480, "Name", "DropdownWaveServers");
          // Server changes also go through a handler. The connection status label beside the
          // dropdown reads waveConnectionStatus, so it only changes when a handler updates that
          // field and the page re-renders.
          vms.AddComponentParameter(481, "Change", EventCallback.Factory.Create<object>(this, DropdownWaveServersChange));
          vms.AddComponentParameter(482, "Value", ServerBind);
          vms.AddComponentParameter(483, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ServerBind = value));
          vms.AddComponentParameter(484, "ValueExpression", (Expression<Func<string>>)(() => ServerBind));
          vms.CloseComponent();
          vms.AddMarkupContent(485, "\n            ");
          // The status label is inline-block and top-aligned, so it stays on the dropdown's line
          // instead of dropping below it.
          vms.OpenComponent<RadzenLabel>(486);
          vms.AddComponentParameter(487, "Style", "display: inline-block; margin-bottom: 0px; margin-left: 8px; margin-top: 10px; vertical-align: top");
          vms.AddComponentParameter(488, "Text", waveConnectionStatus);
          vms.CloseComponent();
          vms.CloseElement();
          vms.CloseElement();
          vms.AddMarkupContent(489, "\n        ");

          vms.OpenElement(490, "div");
          vms.AddAttribute(491, "style", "padding-top: 5px");
          vms.AddAttribute(492, "class", "row");
          vms.OpenElement(493, "div");
          vms.AddAttribute(494, "class", "col-xl-2 col-md-2 col-lg-2");
          vms.AddAttribute(495, "style", "top: 7px");
          vms.OpenComponent<RadzenLabel>(496);
          vms.AddComponentParameter(497, "Style", "height: 33px; padding-right: 9px; text-align: left; vertical-align: baseline");
          vms.AddComponentParameter(498, "Text", "Cameras:");
          vms.CloseComponent();
          vms.CloseElement();
          vms.AddMarkupContent(499, "\n          ");
          vms.OpenElement(500, "div");
          vms.AddAttribute(501, "class", "col-xl-10 col-lg-10 col-md-10");
          vms.AddAttribute(502, "style", "margin-bottom: 0px; margin-top: 0px; padding-top: 5px; text-align: left");
          // The camera picker uses a List<string> type argument because Multiple is true. Its
          // value is the list of selected camera ids, and CameraBind must be a List<string> for
          // the ValueChanged callback to match.
          vms.OpenComponent<RadzenDropDown<List<string>>>(503);
          // Select all is enabled for cameras only. The other dropdowns set AllowSelectAll to
          // false, and the users dropdown leaves it at the default.
          vms.AddComponentParameter(504, "AllowSelectAll", true);
          // Cameras supplies the items. Each item's name is shown and its id is collected into
          // CameraBind. Dropdown1Change receives the changed selection as an object, so the
          // handler has to cast it to work with the ids.
          vms.AddComponentParameter(505, "Data", Cameras);
          vms.AddComponentParameter(506, "Multiple", true);
          vms.AddComponentParameter(507, "Placeholder", "No device selected...");
          vms.AddComponentParameter(508, "SelectAllText", "Select all...");
          vms.AddComponentParameter(509, "Style", "width: 456px");
          vms.AddComponentParameter(510, "TextProperty", "name");
          vms.AddComponentParameter(511, "ValueProperty", "id");
          vms.AddComponentParameter(512, "Name", "Dropdown1");
          vms.AddComponentParameter(513, "Change", EventCallback.Factory.Create<object>(this, Dropdown1Change));
          vms.AddComponentParameter(514, "Value", CameraBind);
          vms.AddComponentParameter(515, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => CameraBind = value));
          vms.AddComponentParameter(516, "ValueExpression", (Expression<Func<List<string>>>)(() => CameraBind));
          vms.CloseComponent();
          vms.CloseElement();
          vms.CloseElement();
          vms.AddMarkupContent(517, "\n        ");

          vms.OpenElement(518, "div");
          vms.AddAttribute(519, "style", "padding-top: 5px");
          vms.AddAttribute(520, "class", "row");
          vms.OpenElement(521, "div");
          vms.AddAttribute(522, "class", "col-2 col-sm-2 col-md-2 col-lg-2 col-xl-2");
          vms.OpenComponent<RadzenLabel>(523);
          vms.AddComponentParameter(524, "Style", "margin-bottom: 0px; padding-bottom: 0px; vertical-align: baseline; width: 130.8303680419922px");
          vms.AddComponentParameter(525, "Text", "Create arm/disarm button for users:");
          vms.CloseComponent();
          vms.CloseElement();
          vms.AddMarkupContent(526, "\n          ");
          vms.OpenElement(527, "div");
          vms.AddAttribute(528, "class", "col-md-10");
          // The users dropdown is multi-select like the camera picker, so its type argument is
          // also List<string>. UserBind must be that type for the ValueChanged lambda to compile.
          vms.OpenComponent<RadzenDropDown<List<string>>>(529);
          // Users are shown by their "NameEmail" property and stored by "id". UserBind holds the
          // selected ids, which determine the users the arm/disarm button is created for.
          vms.AddComponentParameter(530, "Data", Users);
          vms.AddComponentParameter(531, "Multiple", true);
          vms.AddComponentParameter(532, "Placeholder", "Select users...");
          vms.AddComponentParameter(533, "Style", "margin-left: ; width: 456px");
          vms.AddComponentParameter(534, "TextProperty", "NameEmail");
          vms.AddComponentParameter(535, "ValueProperty", "id");
          vms.AddComponentParameter(536, "Name", "Dropdown5");
          vms.AddComponentParameter(537, "Change", EventCallback.Factory.Create<object>(this, Dropdown5Change));
          vms.AddComponentParameter(538, "Value", UserBind);
          vms.AddComponentParameter(539, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, value => UserBind = value));
          vms.AddComponentParameter(540, "ValueExpression", (Expression<Func<List<string>>>)(() => UserBind));
          vms.CloseComponent();
          vms.CloseElement();
          vms.CloseElement();
          vms.AddMarkupContent(541, "\n        ");

          vms.OpenElement(542, "div");
          vms.AddAttribute(543, "style", "margin-top: 5px");
          vms.AddAttribute(544, "class", "row");
          vms.AddMarkupContent(545, "<div class=\"col-md-2\"></div>\n          ");
          vms.OpenElement(546, "div");
          vms.AddAttribute(547, "class", "col-md-10");
          // Create alarm rules and the three buttons after it each call their own handler. None
          // sets Visible or Disabled, so all four are shown and clickable whatever is currently
          // selected above.
          vms.OpenComponent<RadzenButton>(548);
          vms.AddComponentParameter(549, "Text", "Create alarm rules");
          // These buttons act on the current selections above (system, server, cameras, users) at
          // click time. They do not save the account; Save is separate.
          vms.AddComponentParameter(550, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button5Click));
          vms.CloseComponent();
          vms.AddMarkupContent(551, "\n            ");
          vms.OpenComponent<RadzenButton>(552);
          vms.AddComponentParameter(553, "Style", "margin-left: 5px");
          vms.AddComponentParameter(554, "Text", "Create technical alarm rules");
          vms.AddComponentParameter(555, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button6Click));
          vms.CloseComponent();
          vms.AddMarkupContent(556, "\n            ");
          vms.OpenComponent<RadzenButton>(557);
          vms.AddComponentParameter(558, "Style", "margin-left: 5px");
          vms.AddComponentParameter(559, "Text", "Create button arm/disarm");
          vms.AddComponentParameter(560, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button7Click));
          vms.CloseComponent();
          vms.AddMarkupContent(561, "\n            ");
          vms.OpenComponent<RadzenButton>(562);
          vms.AddComponentParameter(563, "Style", "margin-left: 5px; padding-left: ");
          vms.AddComponentParameter(564, "Text", "Create Override button");
          // Create Override button calls Button0Click. The handler digits on these four buttons
          // run 5, 6, 7, 0 and do not follow their order on the page.
          vms.AddComponentParameter(565, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button0Click));
          vms.CloseComponent();
          vms.AddMarkupContent(566, "\n            ");
          vms.OpenComponent<RadzenCheckBox<bool>>(567);
          vms.AddComponentParameter(568, "Name", "InvertedButton");
          // InvertedButton has both a binding and a Change handler. The flag is read when the
          // arm/disarm button is created, so it must be set before clicking Create button
          // arm/disarm.
          vms.AddComponentParameter(569, "Change", EventCallback.Factory.Create<bool>(this, InvertedButtonChange));
          vms.AddComponentParameter(570, "Value", InvertedButton);
          vms.AddComponentParameter(571, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => InvertedButton = value));
          vms.AddComponentParameter(572, "ValueExpression", (Expression<Func<bool>>)(() => InvertedButton));
          vms.CloseComponent();
          vms.AddMarkupContent(573, "\n            ");
          // Like the alternative polling label, this label is not tied to its check box by a
          // Component parameter and is text only.
          vms.OpenComponent<RadzenLabel>(574);
          vms.AddComponentParameter(575, "Text", "Invert Arm/Disarm button");
          vms.CloseComponent();
          vms.CloseElement();
          vms.CloseElement();
        }));
        main.CloseComponent();
        main.AddMarkupContent(576, "\n    ");

        // The schedules fieldset is wrapped in a full-width row and column, as the transmission
        // fieldset is and the VMS fieldset is not.
        main.OpenElement(577, "div");
        main.AddAttribute(578, "class", "row");
        main.OpenElement(579, "div");
        main.AddAttribute(580, "class", "col-md-12");
        main.OpenComponent<RadzenFieldset>(581);
        main.AddComponentParameter(582, "Text", "Schedules");
        main.AddAttribute(583, "ChildContent", (RenderFragment)(schedules =>
        {
          schedules.OpenElement(584, "div");
          schedules.AddAttribute(585, "style", "margin-top: 20px; padding-top: 10px");
          schedules.AddAttribute(586, "class", "row");
          schedules.OpenElement(587, "div");
          schedules.AddAttribute(588, "class", "col-md-2 col-lg-2 col-xl-2");
          schedules.OpenComponent<RadzenLabel>(589);
          schedules.AddComponentParameter(590, "Style", "height: 24px; vertical-align: sub; width: 170px");
          schedules.AddComponentParameter(591, "Text", "Block alarms on weekdays:");
          schedules.CloseComponent();
          schedules.CloseElement();
          schedules.AddMarkupContent(592, "\n              ");
          schedules.OpenElement(593, "div");
          schedules.AddAttribute(594, "class", "col-md-10 col-lg-10 col-xl-10");
          schedules.OpenComponent<RadzenDatePicker<DateTime>>(595);
          // TimeOnly with an HH:mm format shows only the time. The bound value is still a full
          // DateTime, so its date part is whatever the field already held and should be ignored
          // wherever the time is read.
          schedules.AddComponentParameter(596, "DateFormat", "HH:mm");
          schedules.AddComponentParameter(597, "ShowTime", true);
          schedules.AddComponentParameter(598, "Style", "width: 228px");
          schedules.AddComponentParameter(599, "TimeOnly", true);
          // The first picker of each pair is the start of the blocked window (WeekdayDisarmTime),
          // and the second is its end (WeekdayArmTime). For example, 18:00 - 07:00 means disarmed
          // from 18:00 and armed again at 07:00. Nothing here requires start to be before end, so
          // a window crossing midnight is entered as is.
          schedules.AddComponentParameter(600, "Name", "DatepickerBlockAlarmsweekdayStart");
          schedules.AddComponentParameter(601, "Value", WeekdayDisarmTime);
          // Each ValueChanged lambda assigns exactly one field and does nothing else. The schedule
          // pickers and switches have no Change handlers, so schedule edits reach the base class
          // only through these assignments and the re-render that follows.
          schedules.AddComponentParameter(602, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => WeekdayDisarmTime = value));
          schedules.AddComponentParameter(603, "ValueExpression", (Expression<Func<DateTime>>)(() => WeekdayDisarmTime));
          schedules.CloseComponent();
          schedules.AddMarkupContent(604, "\n                ");
          schedules.OpenComponent<RadzenLabel>(605);
          schedules.AddComponentParameter(606, "Style", "margin-left: 5px; margin-right: 5px");
          schedules.AddComponentParameter(607, "Text", "-");
          schedules.CloseComponent();
          schedules.AddMarkupContent(608, "\n                ");
          // The end picker repeats the start picker's format, TimeOnly and width settings, and
          // only the bound field differs. The same settings appear on all four time pickers in
          // this fieldset, so a format change has to be made on each of them.
          schedules.OpenComponent<RadzenDatePicker<DateTime>>(609);
          schedules.AddComponentParameter(610, "DateFormat", "HH:mm");
          schedules.AddComponentParameter(611, "ShowTime", true);
          schedules.AddComponentParameter(612, "Style", "width: 228px");
          schedules.AddComponentParameter(613, "TimeOnly", true);
          schedules.AddComponentParameter(614, "Name", "DatepickerBlockAlarmsWeekdayStop");
          schedules.AddComponentParameter(615, "Value", WeekdayArmTime);
          schedules.AddComponentParameter(616, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => WeekdayArmTime = value));
          schedules.AddComponentParameter(617, "ValueExpression", (Expression<Func<DateTime>>)(() => WeekdayArmTime));
          schedules.CloseComponent();
          schedules.AddMarkupContent(618, "\n                ");
          schedules.OpenComponent<RadzenSwitch>(619);
          schedules.AddComponentParameter(620, "Style", "margin-left: 5px; margin-right: ");
          schedules.AddComponentParameter(621, "Name", "Switch0");
          // The switch enables or disables the weekday window. The two times are kept even while
          // it is off.
          schedules.AddComponentParameter(622, "Value", weekdaysDisarm);
          // With no Change handler, turning this switch on or off only flips weekdaysDisarm and
          // re-renders the page.
          schedules.AddComponentParameter(623, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => weekdaysDisarm = value));
          schedules.AddComponentParameter(624, "ValueExpression", (Expression<Func<bool>>)(() => weekdaysDisarm));
          schedules.CloseComponent();
          schedules.CloseElement();
          schedules.CloseElement();
          schedules.AddMarkupContent(625, "\n            ");

          schedules.OpenElement(626, "div");
          schedules.AddAttribute(627, "style", "padding-top: 10px");
          schedules.AddAttribute(628, "class", "row");
          schedules.OpenElement(629, "div");
          schedules.AddAttribute(630, "class", "col-md-2 col-lg-2 col-xl-2");
          schedules.OpenComponent<RadzenLabel>(631);
          schedules.AddComponentParameter(632, "Style", "height: 24px; vertical-align: sub; width: 170px");
          schedules.AddComponentParameter(633, "Text", "Block alarms on weekends:");
          schedules.CloseComponent();
          schedules.CloseElement();
          schedules.AddMarkupContent(634, "\n              ");
          schedules.OpenElement(635, "div");
          schedules.AddAttribute(636, "class", "col-md-10 col-lg-10 col-xl-10");
          schedules.OpenComponent<RadzenDatePicker<DateTime>>(637);
          schedules.AddComponentParameter(638, "DateFormat", "HH:mm");
          schedules.AddComponentParameter(639, "ShowTime", true);
          schedules.AddComponentParameter(640, "Style", "width: 228px");
          schedules.AddComponentParameter(641, "TimeOnly", true);
          schedules.AddComponentParameter(642, "Name", "DatepickerBlockAlarmsWeekendStart");
          schedules.AddComponentParameter(643, "Value", WeekendDisarmTime);
          schedules.AddComponentParameter(644, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => WeekendDisarmTime = value));
          schedules.AddComponentParameter(645, "ValueExpression", (Expression<Func<DateTime>>)(() => WeekendDisarmTime));
          schedules.CloseComponent();
          schedules.AddMarkupContent(646, "\n                ");
          schedules.OpenComponent<RadzenLabel>(647);
          schedules.AddComponentParameter(648, "Style", "margin-left: 5px; margin-right: 5px");
          schedules.AddComponentParameter(649, "Text", "-");
          schedules.CloseComponent();
          schedules.AddMarkupContent(650, "\n                ");
          schedules.OpenComponent<RadzenDatePicker<DateTime>>(651);
          schedules.AddComponentParameter(652, "DateFormat", "HH:mm");
          schedules.AddComponentParameter(653, "ShowTime", true);
          schedules.AddComponentParameter(654, "Style", "width: 228px");
          schedules.AddComponentParameter(655, "TimeOnly", true);
          schedules.AddComponentParameter(656, "Name", "DatepickerBlockalarmsWeekendStop");
          schedules.AddComponentParameter(657, "Value", WeekendArmTime);
          schedules.AddComponentParameter(658, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => WeekendArmTime = value));
          schedules.AddComponentParameter(659, "ValueExpression", (Expression<Func<DateTime>>)(() => WeekendArmTime));
          schedules.CloseComponent();
          schedules.AddMarkupContent(660, "\n                ");
          schedules.OpenComponent<RadzenSwitch>(661);
          schedules.AddComponentParameter(662, "Style", "margin-left: 5px; margin-right: ");
          schedules.AddComponentParameter(663, "Name", "Switch1");
          // The weekend switch is independent of the weekday one, so both, either or neither
          // schedule can be active.
          schedules.AddComponentParameter(664, "Value", weekendsDisarm);
          schedules.AddComponentParameter(665, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => weekendsDisarm = value));
          schedules.AddComponentParameter(666, "ValueExpression", (Expression<Func<bool>>)(() => weekendsDisarm));
          schedules.CloseComponent();
          schedules.CloseElement();
          schedules.CloseElement();
          schedules.AddMarkupContent(667, "\n            ");

          schedules.OpenElement(668, "div");
          schedules.AddAttribute(669, "style", "margin-top: 5px");
          schedules.AddAttribute(670, "class", "row");
          schedules.OpenElement(671, "div");
          schedules.AddAttribute(672, "class", "col-md-2");
          schedules.OpenComponent<RadzenLabel>(673);
          schedules.AddComponentParameter(674, "Text", "Additional weekend days:");
          schedules.CloseComponent();
          schedules.CloseElement();
          schedules.AddMarkupContent(675, "\n              ");
          schedules.OpenElement(676, "div");
          schedules.AddAttribute(677, "class", "col-md-10");
          // This picker sets neither ShowTime nor TimeOnly, unlike the four schedule pickers
          // above. It is the one used to choose a calendar date rather than a time of day.
          schedules.OpenComponent<RadzenDatePicker<DateTime>>(678);
          // This picker selects a whole date, formatted yyyy-MM-dd. Nothing is added until Add
          // date is clicked, which runs Button3Click with WeekendOverrideDay.
          schedules.AddComponentParameter(679, "DateFormat", "yyyy-MM-dd");
          schedules.AddComponentParameter(680, "Style", "margin-left: ; width: 470px");
          schedules.AddComponentParameter(681, "Name", "DatepickerAdditionalweekendDays");
          schedules.AddComponentParameter(682, "Value", WeekendOverrideDay);
          schedules.AddComponentParameter(683, "ValueChanged", EventCallback.Factory.Create<DateTime>(this, value => WeekendOverrideDay = value));
          schedules.AddComponentParameter(684, "ValueExpression", (Expression<Func<DateTime>>)(() => WeekendOverrideDay));
          schedules.CloseComponent();
          schedules.AddMarkupContent(685, "\n                ");
          schedules.OpenComponent<RadzenButton>(686);
          schedules.AddComponentParameter(687, "Style", "margin-left: 5px; width: 120px");
          schedules.AddComponentParameter(688, "Text", "Add date");
          schedules.AddComponentParameter(689, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button3Click));
          schedules.CloseComponent();
          schedules.CloseElement();
          schedules.CloseElement();
          schedules.AddMarkupContent(690, "\n            ");

          schedules.OpenElement(691, "div");
          schedules.AddAttribute(692, "style", "margin-top: 5px");
          schedules.AddAttribute(693, "class", "row");
          schedules.AddMarkupContent(694, "<div class=\"col-md-2\"></div>\n              ");
          schedules.OpenElement(695, "div");
          schedules.AddAttribute(696, "class", "col-md-10");
          // RadzenListBox<string> makes the selection a single string. Multiple is not set, so
          // only one date can be selected for removal at a time.
          schedules.OpenComponent<RadzenListBox<string>>(697);
          // The list shows weekendOverrideDays as strings. The removal handler works from the
          // selected string, so entries have to match their stored text exactly, and duplicates
          // cannot be told apart by selection.
          schedules.AddComponentParameter(698, "Data", weekendOverrideDays);
          schedules.AddComponentParameter(699, "Style", "height: 154px; width: 470px");
          schedules.AddComponentParameter(700, "Name", "ListboxAlarmBlockedWeekendsDays");
          schedules.AddComponentParameter(701, "Value", WeekendOverrideDayTimeSelected);
          schedules.AddComponentParameter(702, "ValueChanged", EventCallback.Factory.Create<string>(this, value => WeekendOverrideDayTimeSelected = value));
          schedules.AddComponentParameter(703, "ValueExpression", (Expression<Func<string>>)(() => WeekendOverrideDayTimeSelected));
          schedules.CloseComponent();
          schedules.AddMarkupContent(704, "\n                ");
          schedules.OpenComponent<RadzenButton>(705);
          schedules.AddComponentParameter(706, "ButtonStyle", ButtonStyle.Warning);
          schedules.AddComponentParameter(707, "Style", "margin-left: 5px; vertical-align: bottom; width: 120px");
          schedules.AddComponentParameter(708, "Text", "Remove date");
          // Remove date acts on WeekendOverrideDayTimeSelected. With nothing selected, that value
          // is null or empty, and the outcome depends on Button4Click.
          schedules.AddComponentParameter(709, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, Button4Click));
          schedules.CloseComponent();
          schedules.CloseElement();
          schedules.CloseElement();
        }));
        // Closes the schedules fieldset and then its column and row wrappers.
        main.CloseComponent();
        main.CloseElement();
        main.CloseElement();
        main.AddMarkupContent(710, "\n    ");

        // The save bar is a full-width row that sits outside all three fieldsets, holding Save,
        // Cancel and the license text on one line.
        main.OpenElement(711, "div");
        main.AddAttribute(712, "class", "row");
        main.OpenElement(713, "div");
        main.AddAttribute(714, "class", "col-md-12");
        // BtnSaveClick gets only MouseEventArgs, so whatever it saves has to be read from the
        // page's fields and properties as they stand at click time, across every section above.
        main.OpenComponent<RadzenButton>(715);
        main.AddComponentParameter(716, "Icon", "save");
        main.AddComponentParameter(717, "Style", "margin-top: 5px; width: 136px");
        main.AddComponentParameter(718, "Text", "Save");
        // Save and Cancel have separate visibility flags, so they can be shown or hidden
        // independently while an account is being edited.
        main.AddComponentParameter(719, "Visible", btnSaveVisible);
        main.AddComponentParameter(720, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnSaveClick));
        main.CloseComponent();
        main.AddMarkupContent(721, "\n        ");
        main.OpenComponent<RadzenButton>(722);
        main.AddComponentParameter(723, "Icon", "cancel");
        main.AddComponentParameter(724, "Style", "margin-left: 5px; vertical-align: bottom; width: 136px");
        main.AddComponentParameter(725, "Text", "Cancel");
        // btnCancelVisible is read on each render, as btnSaveVisible is. When a flag is false, its
        // button is left out of the page entirely rather than shown disabled.
        main.AddComponentParameter(726, "Visible", btnCancelVisible);
        main.AddComponentParameter(727, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, BtnCancelClick));
        main.CloseComponent();
        main.AddMarkupContent(728, "\n        ");
        // The license label shares the save bar's line and shows licenseinfo as plain text.
        main.OpenComponent<RadzenLabel>(729);
        main.AddComponentParameter(730, "Style", "margin-left: 5px");
        // licenseinfo may be null. The fallback to "" keeps the label empty instead of passing
        // null as its text.
        main.AddComponentParameter(731, "Text", licenseinfo ?? "");
        main.CloseComponent();
        main.CloseElement();
        main.CloseElement();
      }));
      // Closes RadzenContent, the last open frame. Nothing in the outer builder stays open after
      // this, so the tree is balanced when the method returns.
      builder.CloseComponent();
    }
  }
}
#pragma warning restore 1591
