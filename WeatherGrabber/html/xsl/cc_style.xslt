<?xml version="1.0" encoding="utf-8"?>
<!-- Current conditions (cc=*) of one place. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" />
  <xsl:template match="/weather">
    <html>
      <head><title>Current Conditions</title></head>
      <body style="font-family: Verdana; font-size: 10pt">
        <h3><xsl:value-of select="loc/dnam" /></h3>
        <p>Last updated <xsl:value-of select="cc/lsup" /></p>
        <table>
          <tr><td>Conditions:</td><td><xsl:value-of select="cc/t" /></td></tr>
          <tr><td>Temperature:</td><td><xsl:value-of select="cc/tmp" />&#176;<xsl:value-of select="head/ut" /></td></tr>
          <tr><td>Feels like:</td><td><xsl:value-of select="cc/flik" />&#176;<xsl:value-of select="head/ut" /></td></tr>
          <tr><td>Wind:</td><td><xsl:value-of select="cc/wind/t" />&#160;<xsl:value-of select="cc/wind/s" />&#160;<xsl:value-of select="head/us" /></td></tr>
          <tr><td>Humidity:</td><td><xsl:value-of select="cc/hmid" />%</td></tr>
          <tr><td>Dew point:</td><td><xsl:value-of select="cc/dewp" />&#176;<xsl:value-of select="head/ut" /></td></tr>
          <tr><td>Pressure:</td><td><xsl:value-of select="cc/bar/r" />&#160;<xsl:value-of select="head/up" /></td></tr>
          <tr><td>Visibility:</td><td><xsl:value-of select="cc/vis" />&#160;<xsl:value-of select="head/ud" /></td></tr>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
