// Stand-in for ControlzEx's theming (not served by NuGet here): the members SolidQueue calls. A
// theme is a resource dictionary registered by name (its file name without ".xaml"); changing the
// theme of an application or element swaps that dictionary into its resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace ControlzEx.Theming
{
  public abstract class LibraryThemeProvider
  {
  }

  public class LibraryTheme
  {
    public LibraryTheme(Uri resourceAddress, LibraryThemeProvider libraryThemeProvider)
    {
      ResourceAddress = resourceAddress;
      Name = Path.GetFileNameWithoutExtension(resourceAddress.AbsolutePath);
    }

    public Uri ResourceAddress { get; }
    public string Name { get; }
  }

  public class Theme
  {
    internal Theme(LibraryTheme libraryTheme)
    {
      LibraryTheme = libraryTheme;
    }

    internal LibraryTheme LibraryTheme { get; }
    public string Name => LibraryTheme.Name;
  }

  public class ThemeChangedEventArgs : EventArgs
  {
    public ThemeChangedEventArgs(Theme oldTheme, Theme newTheme)
    {
      OldTheme = oldTheme;
      NewTheme = newTheme;
    }

    public Theme OldTheme { get; }
    public Theme NewTheme { get; }
  }

  public class ThemeManager
  {
    private readonly Dictionary<string, Theme> _themes = new(StringComparer.OrdinalIgnoreCase);
    private readonly Dictionary<ResourceDictionary, (Theme Theme, ResourceDictionary Resources)> _applied = new();

    public static ThemeManager Current { get; } = new ThemeManager();

    public event EventHandler<ThemeChangedEventArgs> ThemeChanged;

    public void AddLibraryTheme(LibraryTheme libraryTheme)
    {
      _themes[libraryTheme.Name] = new Theme(libraryTheme);
    }

    public Theme ChangeTheme(Application app, string themeName) => Apply(app.Resources, themeName);

    public Theme ChangeTheme(FrameworkElement frameworkElement, string themeName) => Apply(frameworkElement.Resources, themeName);

    /// <summary>
    /// The theme last applied to the current application, or null.
    /// </summary>
    public Theme DetectTheme()
    {
      var resources = Application.Current?.Resources;
      return resources != null && _applied.TryGetValue(resources, out var applied) ? applied.Theme : null;
    }

    private Theme Apply(ResourceDictionary resources, string themeName)
    {
      if (!_themes.TryGetValue(themeName, out var theme))
      {
        return null;
      }

      _applied.TryGetValue(resources, out var old);
      if (old.Theme == theme)
      {
        return theme;
      }

      if (old.Resources != null)
      {
        resources.MergedDictionaries.Remove(old.Resources);
      }

      // Each target gets its own copy of the theme's dictionary.
      var themeResources = new ResourceDictionary { Source = theme.LibraryTheme.ResourceAddress };
      resources.MergedDictionaries.Add(themeResources);
      _applied[resources] = (theme, themeResources);
      ThemeChanged?.Invoke(this, new ThemeChangedEventArgs(old.Theme, theme));
      return theme;
    }
  }
}
