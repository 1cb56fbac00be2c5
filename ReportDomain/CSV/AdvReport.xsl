<?xml version="1.0" encoding="utf-8"?>
<!-- The overview as CSV: a header line, then each system's results whose ID is under 10. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="utf-8"/>
  <xsl:variable name="results" select="/Report/Baselines/Baseline[1]/Results/CompositeResult[ID &lt; 10]"/>
  <xsl:template match="/Report">
    <xsl:text>System</xsl:text>
    <xsl:for-each select="$results">,"<xsl:value-of select="Root/Header"/> (<xsl:value-of select="Root/Unit"/>)"</xsl:for-each>
    <xsl:text>&#10;</xsl:text>
    <xsl:for-each select="Baselines/Baseline">
      <xsl:variable name="system" select="."/>
      <xsl:text>"</xsl:text><xsl:value-of select="Name"/><xsl:text>"</xsl:text>
      <xsl:for-each select="$results">,<xsl:value-of select="$system/Results/CompositeResult[ID = current()/ID]/Root/Value"/></xsl:for-each>
      <xsl:text>&#10;</xsl:text>
    </xsl:for-each>
  </xsl:template>
</xsl:stylesheet>
