<?xml version="1.0" encoding="utf-8"?>
<!-- The system information report: the report's system, its date and each of its system information items. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="no"/>
  <xsl:template match="/Report">
    <xsl:variable name="system" select="Baselines/Baseline[1]"/>
    <html>
      <head><title><xsl:value-of select="$system/Name"/></title></head>
      <body>
        <h1><xsl:value-of select="$system/Name"/></h1>
        <p>Date: <xsl:value-of select="substring-before($system/DateStamp, 'T')"/></p>
        <table border="1">
          <tr><th>Topic</th><th>Category</th><th>Property</th><th>Value</th></tr>
          <xsl:for-each select="$system/SystemInfo/SystemInfoItem">
            <tr>
              <td><xsl:value-of select="Topic"/></td>
              <td><xsl:value-of select="Category"/></td>
              <td><xsl:value-of select="Header"/></td>
              <td><xsl:value-of select="Value"/></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
