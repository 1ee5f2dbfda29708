<?xml version="1.0" encoding="utf-8"?>
<!-- The next 10 days (dayf=10) of one place, with high and low. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/weather">
    <html>
      <head><title>10 Day Forecast</title></head>
      <body style="font-family: Verdana; font-size: 10pt">
        <h3><xsl:value-of select="loc/dnam" /></h3>
        <table>
          <tr><th>Day</th><th>High</th><th>Low</th><th>Conditions</th><th>Precip</th></tr>
          <xsl:for-each select="dayf/day">
            <tr>
              <td><xsl:value-of select="@t" />&#160;<xsl:value-of select="@dt" /></td>
              <td><xsl:value-of select="hi" />&#176;<xsl:value-of select="/weather/head/ut" /></td>
              <td><xsl:value-of select="low" />&#176;<xsl:value-of select="/weather/head/ut" /></td>
              <td><xsl:value-of select="part[@p='d']/t" /></td>
              <td><xsl:value-of select="part[@p='d']/ppcp" />%</td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
