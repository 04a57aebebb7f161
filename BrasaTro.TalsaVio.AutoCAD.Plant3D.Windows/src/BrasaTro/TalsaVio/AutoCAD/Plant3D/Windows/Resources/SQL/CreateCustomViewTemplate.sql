<?xml version="1.0"?>
<!-- SQL highlighting for the setup wizard's script editors. -->
<SyntaxDefinition name="SQL" extensions=".sql" xmlns="http://icsharpcode.net/sharpdevelop/syntaxdefinition/2008">
  <Color name="Comment" foreground="Green" />
  <Color name="String" foreground="Brown" />
  <Color name="Keyword" foreground="Blue" fontWeight="bold" />
  <RuleSet ignoreCase="true">
    <Span color="Comment" begin="--" />
    <Span color="Comment" multiline="true" begin="/\*" end="\*/" />
    <Span color="String" begin="'" end="'" />
    <Keywords color="Keyword">
      <Word>SELECT</Word><Word>FROM</Word><Word>WHERE</Word><Word>AS</Word><Word>ON</Word><Word>JOIN</Word>
      <Word>LEFT</Word><Word>INNER</Word><Word>AND</Word><Word>OR</Word><Word>NOT</Word><Word>NULL</Word>
      <Word>CREATE</Word><Word>ALTER</Word><Word>DROP</Word><Word>TABLE</Word><Word>VIEW</Word><Word>TRIGGER</Word>
      <Word>INSERT</Word><Word>INTO</Word><Word>VALUES</Word><Word>UPDATE</Word><Word>SET</Word><Word>DELETE</Word>
      <Word>PRIMARY</Word><Word>FOREIGN</Word><Word>KEY</Word><Word>REFERENCES</Word><Word>UNIQUE</Word>
      <Word>ORDER</Word><Word>BY</Word><Word>GROUP</Word><Word>UNION</Word><Word>GO</Word>
    </Keywords>
  </RuleSet>
</SyntaxDefinition>
