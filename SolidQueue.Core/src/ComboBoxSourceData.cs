/*
 * Wraps a value together with the text a combo box shows for it, and builds lists of these from
 * strings, string pairs, arbitrary values or enum members. Each builder returns a new list and
 * returns an empty list when its input is null. For non-enum types the enum builders also return
 * an empty list. The builder for SolidWorks-style enums derives its labels from the member names
 * themselves: it strips a leading "sw", turns underscores into spaces and splits Pascal case
 * through UnPascalCase. Instances have no setters, and ToString returns the display name so that
 * plain list controls show the label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace SolidQueue
{
    /// <summary>
    /// Both fields are data members, so the value and its label travel together when the item is
    /// serialized.
    /// </summary>
    [DataContract]
    public class ComboBoxSourceData< T >
    {
        [DataMember] private readonly T _value;
        [DataMember] private readonly string _displayName;

        public ComboBoxSourceData( T value, string displayName )
        {
            _value = value;
            _displayName = displayName;
        }

        public T Value => _value;
        public string DisplayName => _displayName;

        public override string ToString() => DisplayName;

        /// <summary>
        /// Each string serves as both the value and the label, so duplicate inputs become duplicate
        /// entries.
        /// </summary>
        public static List< ComboBoxSourceData< string > > GetStringSource(
            IEnumerable< string > data
        )
        {
            if( data == null ) return new List< ComboBoxSourceData< string > >();

            return data.Select( d => new ComboBoxSourceData< string >( d, d ) ).ToList();
        }

        /// <summary>
        /// In each pair, Item1 is the label and Item2 is the stored value, so ("Millimetres", "mm")
        /// shows "Millimetres" and selects "mm".
        /// </summary>
        public static List< ComboBoxSourceData< string > > GetStringSource(
            IEnumerable< (string, string) > data
        )
        {
            if( data == null ) return new List< ComboBoxSourceData< string > >();

            return data.Select( d => new ComboBoxSourceData< string >( d.Item2, d.Item1 ) ).ToList();
        }

        /// <summary>
        /// Entries follow Enum.GetValues order, and each label comes from the GetEnumDescription
        /// extension on the member.
        /// </summary>
        public static List< ComboBoxSourceData< T > > GetEnumSource()
        {
            var sourceData = new List< ComboBoxSourceData< T > >();

            if( !typeof( T ).IsEnum ) return sourceData;

            foreach( var value in Enum.GetValues( typeof( T ) ) )
                sourceData.Add
                (
                    new ComboBoxSourceData< T >( (T) value, ( value as Enum ).GetEnumDescription() )
                );

            return sourceData;
        }

        /// <summary>
        /// The value is the member name from ToString, not the enum itself, so a string-typed
        /// parameter can hold the selection.
        /// </summary>
        public static List< ComboBoxSourceData< string > > GetEnumSourceAsString()
        {
            var sourceData = new List< ComboBoxSourceData< string > >();

            if( !typeof( T ).IsEnum ) return sourceData;

            foreach( var value in Enum.GetValues( typeof( T ) ) )
            {
                var description = ( value as Enum ).GetEnumDescription();
                sourceData.Add( new ComboBoxSourceData< string >( value.ToString(), description ) );
            }

            return sourceData;
        }

        public static List< ComboBoxSourceData< T > > GetSolidWorksEnumSource()
        {
            var sourceData = new List< ComboBoxSourceData< T > >();

            if( !typeof( T ).IsEnum ) return sourceData;

            // Distinct compares by underlying value, so members that share a number collapse to
            // one entry, and that entry's label comes from the name ToString returns for that
            // number.
            foreach( var value in Enum.GetValues( typeof( T ) ).Cast< T >().Distinct().ToList() )
            {
                var description = value.ToString();

                // Only a lowercase "sw" prefix is removed, and the check is case sensitive.
                if( description.StartsWith( "sw" ) ) description = description.Substring( 2 );

                description = description.Replace( '_', ' ' );
                description = UnPascalCase( description, true );
                sourceData.Add( new ComboBoxSourceData< T >( value, description ) );
            }

            return sourceData;
        }

        public static List< ComboBoxSourceData< T > > GetSourceData( IEnumerable< T > data )
        {
            if( data == null ) return new List< ComboBoxSourceData< T > >();

            return data.Select( d => new ComboBoxSourceData< T >( d, d.ToString() ) ).ToList();
        }

        public static List< ComboBoxSourceData< T > > GetSourceData( IEnumerable< (string, T) > data )
        {
            if( data == null ) return new List< ComboBoxSourceData< T > >();

            return data.Select( d => new ComboBoxSourceData< T >( d.Item2, d.Item1 ) ).ToList();
        }

        /// <summary>
        /// Inserts a space before an upper-case letter or digit that starts a new word. When
        /// preserveAcronyms is set, a run of capitals stays together until its last letter is
        /// followed by lower case. For example, "PDFFile" becomes "PDF File", "ExportPDF" becomes
        /// "Export PDF" and "Level2" becomes "Level 2". Null or whitespace input returns an empty
        /// string.
        /// </summary>
        private static string UnPascalCase( string text, bool preserveAcronyms )
        {
            if( string.IsNullOrWhiteSpace( text ) ) return string.Empty;

            var newText = new StringBuilder( text.Length * 2 );
            // The first character is copied without any test, so the loop can always look back at
            // text[i - 1].
            newText.Append( text[ 0 ] );

            for( var i = 1; i < text.Length; i++ )
            {
                if( char.IsUpper( text[ i ] ) || char.IsDigit( text[ i ] ) )
                {
                    var prevIsSpace = text[ i - 1 ] == ' ';
                    var prevIsNumber = char.IsDigit( text[ i - 1 ] );
                    var prevIsUpper = char.IsUpper( text[ i - 1 ] );
                    var isLastChar = i == text.Length - 1;
                    var isNextUpper = !isLastChar && char.IsUpper( text[ i + 1 ] );
                    var isNextSpace = !isLastChar && text[ i + 1 ] == ' ';

                    // The first clause splits after a lower-case letter or other non-space
                    // character. The second clause splits inside a capital or digit run just
                    // before its final capital, when the character after it is neither a capital,
                    // a space nor the end of the text.
                    if( !prevIsSpace && !prevIsUpper && !prevIsNumber ||
                        preserveAcronyms && ( prevIsUpper || prevIsNumber ) && !isLastChar && !isNextUpper &&
                        !isNextSpace
                    )
                        newText.Append( ' ' );
                }

                newText.Append( text[ i ] );
            }

            return newText.ToString();
        }
    }
}
